/*
 * Builds the run's world. Open empties the engine, registers the UISounds prefab, the click clip
 * and one builder method per scene, then loads the requested scene. Each builder creates its
 * scene's objects through Add and Empty and assigns the script fields directly, with prefabs made
 * as assets so their scripts get no messages until instantiated. Builders run while Engine.loading
 * is set, so Awake is held back until every field is wired; the loader then wakes all root
 * objects.
 */
using UnityEngine;

/// <summary>
/// The engine's part: registers the assets and builds each scene's objects as the scene would, with the
/// fields wired as the inspector would.
/// </summary>
public static class Scenes {
	
	/// <summary>
	/// Used as a bit index: Physics keeps an object when the mask has bit 1 &lt;&lt; layer set, so
	/// this layer's mask is 256.
	/// </summary>
	public const int playerLayer = 8;
	
	/// <summary>
	/// Empties the engine, registers the assets and the scenes, and loads the given scene.
	/// </summary>
	public static void Open(string scene) {
		// Reset also clears PlayerPrefs, so every run starts with no saved progress and with the
		// settings' defaults.
		Engine.Reset();
		// Made with Prefab, so the object is an asset outside every scene and its UISounds gets no
		// Awake until a copy is instantiated.
		GameObject sounds = GameObject.Prefab("UISounds");
		sounds.AddComponent<UISounds>().audioSource = sounds.AddComponent<AudioSource>();
		Resources.Add("UISounds", sounds);
		Resources.Add("Sounds/click", new AudioClip { name = "click" });
		Application.scenes["MainMenu"] = Menu;
		Application.scenes["SelectLevel"] = Picker;
		Application.scenes["Loading"] = LoadingScreen;
		for (int i = 0; i < 3; i++) {
			// D2 pads the number, so i = 1 registers Level01.
			Application.scenes["Level" + i.ToString("D2")] = Level;
		}
		// LoadLevel only records the name; the frame's end runs the builder with Awake held back,
		// then wakes the roots, so scripts see wired fields in Awake.
		Application.LoadLevel(scene);
		Engine.Frame();
	}
	
	/// <summary>
	/// Throws NullReferenceException when no live, active object has the name, since
	/// GameObject.Find then returns null.
	/// </summary>
	public static T Find<T>(string name) {
		return GameObject.Find(name).GetComponent<T>();
	}
	
	/// <summary>
	/// Whether the click sounded since the last call.
	/// </summary>
	public static bool Clicked() {
		// GameObject.Find returns null before any UISounds copy exists, and ?. turns that case
		// into false.
		AudioSource source = GameObject.Find("UISounds(Clone)")?.GetComponent<AudioSource>();
		bool played = source != null && source.played != null;
		if (played) {
			source.played = null;
		}
		return played;
	}
	
	/// <summary>
	/// A new GameObject already holds a Transform, so Add&lt;Transform&gt; returns that one instead
	/// of adding a second; the parent setter keeps the world position, so the local reset
	/// afterwards puts the object on its parent's origin.
	/// </summary>
	static T Add<T>(string name, Transform parent = null, int layer = 0) where T : Component, new() {
		GameObject go = new GameObject(name) { layer = layer };
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}
	
	static GameObject Empty(string name, Transform parent = null) {
		return Add<Transform>(name, parent).gameObject;
	}
	
	static void Menu() {
		MainMenu menu = Add<MainMenu>("MainMenu");
		menu.newGameButton = Empty("NewGame");
		menu.continueButton = Empty("Continue");
		menu.soundButtonOn = Empty("SoundOn");
		menu.soundButtonOff = Empty("SoundOff");
		menu.musicButtonOn = Empty("MusicOn");
		menu.musicButtonOff = Empty("MusicOff");
		menu.audioSource = menu.gameObject.AddComponent<AudioSource>();
	}
	
	static void Picker() {
		SelectLevel picker = Add<SelectLevel>("SelectLevel");
		picker.currentLevelLabel = Add<UILabel>("CurrentLevel");
		picker.scrollScript = Add<UICenterOnChild>("Scroll");
		picker.items = new SelectLevelItem[3];
		for (int i = 0; i < 3; i++) {
			// Items are children of the Scroll object and sit at its origin.
			SelectLevelItem item = picker.items[i] = Add<SelectLevelItem>("Level" + i, picker.scrollScript.transform);
			item.lockSprite = Empty("Lock", item.transform);
			item.levelImage = Add<UITexture>("Image", item.transform);
			item.levelCompleteLabel = Empty("Complete", item.transform);
			item.starsWidget = Empty("Stars", item.transform);
			item.starsSprites = new UISprite[3];
			for (int s = 0; s < 3; s++) {
				item.starsSprites[s] = Add<UISprite>("Star" + s, item.starsWidget.transform);
			}
			item.timeLabel = Add<UILabel>("Time", item.transform);
		}
	}
	
	static void LoadingScreen() {
		Loading loading = Add<Loading>("Loading");
		loading.button = Empty("TapButton");
		// Inactive objects are skipped by GameObject.Find and by Engine's messages until
		// SetActive(true).
		loading.button.SetActive(false);
		loading.loadingBar = Add<UISprite>("Bar");
		loading.loadingBar.fillAmount = 0;
		loading.message = Add<UILabel>("Message");
		// Disabled behaviours get no Start or Update from Engine.Frame; the run later prints this
		// flag.
		loading.message.gameObject.AddComponent<TweenAlpha>().enabled = false;
		loading.waitTapIfEnd = true;
	}
	
	static void Level() {
		Game game = Add<Game>("Game");
		game.confs = new GameConfs { useTime = true, useResult = true };
		game.audioSource = game.gameObject.AddComponent<AudioSource>();
		game.gameGUI = Empty("GameGUI");
		game.pauseGUI = Empty("PauseGUI");
		game.winGUI = Empty("WinGUI");
		game.loseGUI = Empty("LoseGUI");
		// The result labels sit under WinGUI, so they count as active only while WinGUI is active.
		game.resultTimeLabel = Add<UILabel>("ResultTime", game.winGUI.transform);
		game.resultTimeGO = game.resultTimeLabel.gameObject;
		game.bestTimeLabel = Add<UILabel>("BestTime", game.winGUI.transform);
		game.bestTimeGO = game.bestTimeLabel.gameObject;
		game.starsWidget = Empty("Stars", game.winGUI.transform);
		game.starSprites = new UISprite[3];
		for (int s = 0; s < 3; s++) {
			game.starSprites[s] = Add<UISprite>("Star" + s, game.starsWidget.transform);
		}
		
		// Both shell prefabs share this particle prefab; its instantiated copies are named
		// HitParticle(Clone).
		GameObject hitParticle = GameObject.Prefab("HitParticle");
		// A prefab's Bullet gets no messages; PlayerTank.Fire instantiates it at the gun.
		Bullet bullet = GameObject.Prefab("Bullet").AddComponent<Bullet>();
		bullet.damage = 40;
		bullet.velocity = 500;
		bullet.lifeTime = 2;
		bullet.hitParticlePrefab = hitParticle;
		EnemyBullet enemyBullet = GameObject.Prefab("EnemyBullet").AddComponent<EnemyBullet>();
		enemyBullet.damage = 20;
		enemyBullet.velocity = 500;
		enemyBullet.lifeTime = 2;
		enemyBullet.hitParticlePrefab = hitParticle;
		// The enemy shell's layerNum is the player's layer, 8.
		enemyBullet.layerNum = playerLayer;
		
		PlayerTank player = Add<PlayerTank>("Player", null, playerLayer);
		player.gameObject.AddComponent<Rigidbody>();
		// Physics only knows SphereCollider, so every body that rays or overlaps must find uses
		// one.
		player.gameObject.AddComponent<SphereCollider>().radius = 2;
		player.gameObject.AddComponent<HitableObject>();
		player.gun = Add<Transform>("Gun", player.transform);
		// With the player at the world origin, the gun sits at (0, 1, 0).
		player.gun.localPosition = new Vector3(0, 1, 0);
		player.bulletPref = bullet.gameObject;
		
		Aim aim = Add<Aim>("Aim");
		// The crosshair is reached only by its tag, and FindGameObjectWithTag sees it only while
		// GameGUI is active.
		Add<UISprite>("Crosshair", game.gameGUI.transform).gameObject.tag = "Aim";
		// The camera rides on the player, 3 up and 8 behind.
		aim.cam = Add<Camera>("Camera", player.transform);
		aim.cam.transform.localPosition = new Vector3(0, 3, -8);
		aim.gun = player.gun;
		aim.relativSize = 0.05f;
		aim.raycastDistance = 100;
		aim.marker = Empty("Marker");
		aim.freeAimColor = new Color(1, 1, 1);
		aim.enemyAimColor = new Color(1, 0, 0);
		
		// The door has a collider but no Rigidbody, so its attachedRigidbody is null.
		SphereCollider door = Add<SphereCollider>("Door", null, game.hitableLayerNum);
		door.transform.position = new Vector3(0, 1, 20);
		door.radius = 1;
		door.gameObject.AddComponent<HitableObject>();
		
		Base capturePoint = Add<Base>("Base");
		capturePoint.transform.position = new Vector3(-30, 0, 0);
		// The sphere of radius 10 around (-30, 0, 0) is the capture area.
		capturePoint.gameObject.AddComponent<SphereCollider>().radius = 10;
		capturePoint.playerLayer = playerLayer;
		capturePoint.catchSpeed = 0.5f;
		capturePoint.catchProgressBarSprite = Add<UISprite>("CatchBar", game.gameGUI.transform);
		capturePoint.catchProgressBar = capturePoint.catchProgressBarSprite.gameObject;
		capturePoint.meshes = new[] { Add<Renderer>("Flag", capturePoint.transform) };
		capturePoint.materials = new[] { 0 };
		capturePoint.minimapRenderer = Add<Renderer>("MinimapMark", capturePoint.transform);
		// Chained assignments give each flag colour and its minimap colour the same value; the
		// green channel alone separates none (0.5), enemy (0) and player (1).
		capturePoint.noneColor = capturePoint.noneMMColor = new Color(0.5f, 0.5f, 0.5f);
		capturePoint.enemyColor = capturePoint.enemyMMColor = new Color(1, 0, 0);
		capturePoint.playerColor = capturePoint.playerMMColor = new Color(0, 1, 0);
		
		EnemyGun enemy = Add<EnemyGun>("Enemy", null, game.enemyLayerNum);
		enemy.transform.position = new Vector3(20, 0, 50);
		// Turned 180 degrees about y, so its forward is -z, toward the player at the origin.
		enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
		// Mass 1000 divides every push in AddForceAtPosition.
		enemy.gameObject.AddComponent<Rigidbody>().mass = 1000;
		enemy.gameObject.AddComponent<SphereCollider>().radius = 2;
		enemy.gameObject.AddComponent<HitableObject>();
		enemy.audioSource = enemy.gameObject.AddComponent<AudioSource>();
		enemy.turret = Add<Transform>("Turret", enemy.transform);
		enemy.gun = Add<Transform>("EnemyGun", enemy.turret);
		enemy.vector = Add<Transform>("Vector", enemy.transform);
		enemy.target = player.transform;
		// shootPoint and particlePoint are one transform, 3 units along the gun's forward axis.
		enemy.shootPoint = enemy.particlePoint = Add<Transform>("ShootPoint", enemy.gun);
		enemy.shootPoint.localPosition = new Vector3(0, 0, 3);
		enemy.turretRotationSpeed = 90;
		enemy.gunRotationSpeed = 30;
		enemy.minVerticalAngle = -2;
		enemy.maxVerticalAngle = 20;
		enemy.maxHorizontalAngle = 30;
		enemy.bulletReloadTime = 2;
		enemy.bulletPref = enemyBullet.gameObject;
		enemy.shootParticlePrefab = GameObject.Prefab("ShootParticle");
		// The clip is named so that the run can print it after a shot.
		enemy.shootSound = new AudioClip { name = "shot" };
	}
}
