/*
 * Each test opens a level scene and drives it by calling the scripts' handlers and stepping
 * Engine.Frame. It then checks widgets, progress kept in LevelsManager, and objects found by name.
 * Frame counts carry meaning: capture fill, turret turns, shell flight and reload are asserted
 * after exact numbers of frames. Scene changes are checked a frame or two after the button call.
 * The tests run one at a time and share static state such as Time.timeScale and saved level
 * results, so each begins by opening a scene.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The level, through the example's level scene: game flow, crosshair, capture point, shells and turret.
/// </summary>
public class LevelTests {
	
	/// <summary>
	/// Starts the level as the play button would and steps one frame, after which time runs at
	/// scale 1 and the game GUI is up, as the first test checks.
	/// </summary>
	static Game Play(string scene) {
		Game game = MenuTests.Open<Game>(scene, "Game");
		game.Play();
		Engine.Frame();
		return game;
	}
	
	/// <summary>
	/// Passes within 0.01 world units of distance; the failure message prints both vectors at one
	/// decimal.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) {
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
	}
	
	[Fact]
	public void LevelTakesItsNumberFromTheSceneAndEscapePausesAndResumes() {
		// The level number comes from the scene, so Level02 gives 2; before Play, time is frozen
		// at scale 0 and only the result time and stars show.
		Game game = MenuTests.Open<Game>("Level02", "Game");
		Assert.Equal(2, LevelsManager.CurrentLevel);
		Assert.True(game.resultTimeGO.activeSelf && game.starsWidget.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(game.gameGUI.activeSelf || game.pauseGUI.activeSelf || game.winGUI.activeSelf || game.loseGUI.activeSelf);
		game.Play();
		Engine.Frame();
		Assert.True(Time.timeScale == 1 && game.gameGUI.activeSelf);
		// Escape already steps a frame with the key held; the extra frame lets the game act on it,
		// and a second press returns to play.
		MenuTests.Escape(true);
		Engine.Frame();
		Assert.Equal(Game.GameState.Pause, game.state);
		Assert.True(Time.timeScale == 0 && game.pauseGUI.activeSelf && !game.gameGUI.activeSelf);
		MenuTests.Escape(true);
		Engine.Frame();
		Assert.Equal(Game.GameState.Game, game.state);
		Assert.Equal(1f, Time.timeScale);
	}
	
	[Fact]
	public void WinRecordsTheBestTimeAndResultAndShowsThem() {
		Game game = Play("Level00");
		// 75.3 seconds shows as 01:15, whole seconds only, and 2 stars fill the first two sprites.
		game.Win(2, 75.3f);
		Engine.Frame();
		Assert.True(game.winGUI.activeSelf);
		Assert.Equal("01:15", game.resultTimeLabel.text);
		Assert.Equal(new[] { "star", "star", "star_empty" }, System.Array.ConvertAll(game.starSprites, s => s.spriteName));
		// A slower second win, 80 against 75.3, updates the shown result but keeps 01:15 as best
		// and the stored result at 2 rather than 1.
		game.Win(1, 80);
		Assert.Equal("01:20", game.resultTimeLabel.text);
		Assert.Equal("01:15", game.bestTimeLabel.text);
		// Completing level 0 opens level 1 and nothing beyond it.
		Assert.True(LevelsManager.CheckLevelComplete(0) && LevelsManager.CheckLevelAccess(1) && !LevelsManager.CheckLevelAccess(2));
		Assert.Equal(2, LevelsManager.GetLevelResult(0));
		// The picker counts levels from 1, so its "2" means the win moved the current level from 0
		// to 1.
		game.LoadMenu();
		Engine.Frame(2);
		Assert.Equal("2", Scenes.Find<SelectLevel>("SelectLevel").currentLevelLabel.text);
	}
	
	[Fact]
	public void NextGoesOnBelowTheLastLevelAndMenuStaysOnTheLast() {
		Game game = Play("Level01");
		// Next from level 1 goes through the Loading scene with the current level raised to 2.
		game.Win(3, 30);
		game.NextLevel();
		Engine.Frame();
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal(2, LevelsManager.CurrentLevel);
		game = MenuTests.Load<Game>("Level02", "Game");
		// Level02 acts as the last level: winning it leaves the current level at 2, shown as "3",
		// and Next sends the player to the picker instead of Loading.
		game.Win(3, 30);
		game.LoadMenu();
		Engine.Frame(2);
		Assert.Equal("3", Scenes.Find<SelectLevel>("SelectLevel").currentLevelLabel.text);
		game = MenuTests.Load<Game>("Level02", "Game");
		game.NextLevel();
		Engine.Frame();
		Assert.Equal("SelectLevel", Application.loadedLevelName);
		game = MenuTests.Load<Game>("Level02", "Game");
		// Losing shows the lose screen, and Restart reloads through Loading as Next does.
		game.Lose();
		Engine.Frame();
		Assert.True(game.loseGUI.activeSelf);
		game.Restart();
		Engine.Frame();
		Assert.Equal("Loading", Application.loadedLevelName);
	}
	
	[Fact]
	public void CrosshairFollowsTheGunsRayAndTintsOnEnemies() {
		Play("Level00");
		Aim aim = Scenes.Find<Aim>("Aim");
		Transform gun = Scenes.Find<PlayerTank>("Player").gun;
		Assert.Equal(54, aim.aim.height);
		// Straight ahead, the gun's ray first meets the door face at height 1 and Z 19, and the
		// marker sits there.
		Near(new Vector3(0, 1, 19), aim.marker.transform.position);
		// The camera stands 2 above and 27 behind the marker: 540 / tan(30) * -2 / 27 pixels below centre.
		Near(new Vector3(0, -69.28f, 0), aim.aim.transform.localPosition);
		// Aimed at the enemy, the crosshair takes the enemy colour.
		gun.LookAt(Scenes.Find<Transform>("Enemy").position);
		Engine.Frame();
		Assert.Equal(aim.enemyAimColor, aim.aim.color);
		// Aimed at open sky the ray hits nothing: the marker hides but still moves along the ray,
		// to (0, 101, 0), and the crosshair takes the free-aim colour.
		gun.LookAt(new Vector3(0, 100, 0));
		Engine.Frame();
		Assert.False(aim.marker.activeSelf);
		Near(new Vector3(0, 101, 0), aim.marker.transform.position);
		Assert.Equal(aim.freeAimColor, aim.aim.color);
	}
	
	[Fact]
	public void CapturePointFillsWhileThePlayerIsInsideAndEmptiesWhenLeftOrGone() {
		Play("Level00");
		Base capturePoint = Scenes.Find<Base>("Base");
		Collider player = Scenes.Find<Collider>("Player");
		// Trigger messages are sent by hand rather than by physics.
		capturePoint.gameObject.SendMessage("OnTriggerEnter", player);
		// While the player is inside, the fill grows by about 0.01 a frame: 51 frames give 0.5 to
		// two places.
		Engine.Frame(51);
		Assert.Equal(0.5f, capturePoint.catchProgressBarSprite.fillAmount, 2);
		// Once the player leaves, the fill drains at the same rate: 25 frames take off 0.25, and
		// the next 30 empty it and hide the bar.
		capturePoint.gameObject.SendMessage("OnTriggerExit", player);
		Engine.Frame(25);
		Assert.Equal(0.25f, capturePoint.catchProgressBarSprite.fillAmount, 2);
		Engine.Frame(30);
		Assert.False(capturePoint.catchProgressBar.activeSelf);
		// OnTriggerStay also counts as inside; disabling the player after 26 frames counts as
		// leaving, so 30 frames empty it again.
		capturePoint.gameObject.SendMessage("OnTriggerStay", player);
		Engine.Frame(26);
		player.gameObject.SetActive(false);
		Engine.Frame(30);
		Assert.False(capturePoint.catchProgressBar.activeSelf);
		player.gameObject.SetActive(true);
		// From empty, 103 frames fill the point, which hands it to the player, hides the bar and
		// recolours the meshes and the minimap marker.
		capturePoint.gameObject.SendMessage("OnTriggerStay", player);
		Engine.Frame(103);
		Assert.Equal(Base.BaseCatcher.player, capturePoint.owner);
		Assert.False(capturePoint.catchProgressBar.activeSelf);
		Assert.Equal(capturePoint.playerColor, capturePoint.meshes[0].material.color);
		Assert.Equal(capturePoint.playerMMColor, capturePoint.minimapRenderer.material.color);
	}
	
	[Fact]
	public void PlayerShellDamagesTheDoorAndIsGoneTheNextFrame() {
		Play("Level00");
		PlayerTank player = Scenes.Find<PlayerTank>("Player");
		HitableObject door = Scenes.Find<HitableObject>("Door");
		// The first shell reaches the door within two frames and leaves it at 60 health.
		player.Fire();
		Engine.Frame(2);
		Assert.Equal(60f, door.health);
		// The shell still sits at the hit point on the door face, and the hit particle faces back
		// toward the gun along -Z.
		Near(new Vector3(0, 1, 19), GameObject.Find("Bullet(Clone)").transform.position);
		Near(new Vector3(0, 0, -1), GameObject.Find("HitParticle(Clone)").transform.forward);
		// One frame after the hit the shell object is gone.
		Engine.Frame();
		Assert.Null(GameObject.Find("Bullet(Clone)"));
		// Two more shells fired in the same frame both land within three frames and leave no Door
		// object.
		player.Fire();
		player.Fire();
		Engine.Frame(3);
		Assert.Null(GameObject.Find("Door"));
		// A shell fired at the sky hits nothing: it still exists 95 frames later and is gone
		// within 10 more, so it expires on its own in between.
		player.gun.LookAt(new Vector3(0, 100, 0));
		player.Fire();
		Engine.Frame(95);
		Assert.NotNull(GameObject.Find("Bullet(Clone)"));
		Engine.Frame(10);
		Assert.Null(GameObject.Find("Bullet(Clone)"));
	}
	
	[Fact]
	public void PlayerShellPushesTheEnemyAndItsSplashFallsOffWithDistance() {
		Play("Level00");
		PlayerTank player = Scenes.Find<PlayerTank>("Player");
		Transform enemy = Scenes.Find<Transform>("Enemy");
		player.gun.LookAt(enemy.position);
		player.Fire();
		// A direct hit leaves the enemy at 60 health and sets its velocity to 2 along the gun's
		// forward direction.
		Engine.Frame(8);
		Assert.Equal(60f, enemy.GetComponent<HitableObject>().health);
		Near(player.gun.forward * 2, enemy.GetComponent<Rigidbody>().velocity);
		// A second enemy body 2 from the hit point takes 40 * (5 - 2) / 5.
		GameObject other = new GameObject("Other") { layer = 11 };
		other.transform.position = enemy.position - player.gun.forward * 2 + new Vector3(0, 2, 0);
		other.AddComponent<Rigidbody>();
		other.AddComponent<SphereCollider>();
		HitableObject otherHealth = other.AddComponent<HitableObject>();
		// The radius is set on the prefab, so this shell and every later one fired from it in the
		// run use 5.
		player.bulletPref.GetComponent<Bullet>().explosionRadius = 5;
		player.Fire();
		Engine.Frame(8);
		// The enemy drops by 40 again, from 60 to 20, so the body hit directly takes no extra
		// splash; the other body loses 40 * 3 / 5 = 24, ending at 76.
		Assert.Equal(20f, enemy.GetComponent<HitableObject>().health, 3);
		Assert.Equal(76f, otherHealth.health, 3);
	}
	
	[Fact]
	public void EnemyShellHitsThePlayerWithHitSound() {
		Play("Level00");
		EnemyGun enemy = Scenes.Find<EnemyGun>("Enemy");
		PlayerTank player = Scenes.Find<PlayerTank>("Player");
		Engine.Frame(15);
		// Shoot plays the shot sound and spawns the muzzle particle at once; the shell then needs
		// up to 8 frames to reach the player.
		enemy.Shoot();
		Assert.Equal(enemy.shootSound, enemy.audioSource.played);
		Assert.NotNull(GameObject.Find("ShootParticle(Clone)"));
		Engine.Frame(8);
		// The hit leaves the player at 80 health and counts exactly one hit sound.
		Assert.Equal(80f, player.GetComponent<HitableObject>().health);
		Assert.Equal(1, player.hitSounds);
	}
	
	[Fact]
	public void TurretTurnsAtItsSpeedsWithinTheAngleLimitsAndReloads() {
		Play("Level00");
		EnemyGun enemy = Scenes.Find<EnemyGun>("Enemy");
		Engine.Frame();
		// The turret turns 1.8 degrees a frame.
		Assert.Equal(1.8f, enemy.turretAngle, 3);
		// Twenty-one frames at 1.8 would reach 37.8, so the turret stops at the target bearing
		// instead of overshooting.
		Engine.Frame(20);
		// The player lies 20 right and 50 ahead of the enemy: atan(20 / 50).
		Assert.Equal(21.8f, enemy.turretAngle, 1);
		// Raising vector to 3 up makes the gun pitch until it stops at the minimum vertical angle.
		enemy.vector.localPosition = new Vector3(0, 3, 0);
		Engine.Frame(20);
		Assert.Equal(enemy.minVerticalAngle, enemy.gunAngle);
		// With the horizontal limit cut to 10, below the player's bearing of 21.8, the gun pitch
		// returns to 0 within one frame.
		enemy.maxHorizontalAngle = 10;
		Engine.Frame();
		Assert.Equal(0f, enemy.gunAngle);
		// Lowering vector to 40 below drives the pitch to the maximum vertical angle within 50
		// frames.
		enemy.vector.localPosition = new Vector3(0, -40, 0);
		Engine.Frame(50);
		Assert.Equal(enemy.maxVerticalAngle, enemy.gunAngle);
		// A second Shoot right after the first plays nothing while the gun reloads; 101 frames
		// later it fires again.
		enemy.Shoot();
		enemy.audioSource.played = null;
		enemy.Shoot();
		Assert.Null(enemy.audioSource.played);
		Engine.Frame(101);
		enemy.Shoot();
		Assert.NotNull(enemy.audioSource.played);
	}
}
