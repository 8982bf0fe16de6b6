/*
 * Drives one scripted run of the game through the engine's player loop. It opens the main menu,
 * then alternates button-handler calls and key presses with Engine.Frame steps, and prints what
 * the scripts left in their fields after each step. Each step relies on Engine's frame order: a
 * scene load asked for during a frame happens at that frame's end, the new scene's Awake runs
 * then, and its Start runs only in the next frame. Objects are looked up again by name through
 * Scenes.Find after every load, because a load removes the old scene's objects.
 */
using System;
using UnityEngine;

// One run through every job, playing the engine's part: frames, key presses and the button handlers that
// NGUI's buttons would call. Each line prints what the scripts did.

Scenes.Open("MainMenu");
// Scenes.Open already stepped one frame, whose end loaded the menu and ran Awake; this frame gives
// the menu its Start.
Engine.Frame();
MainMenu menu = Scenes.Find<MainMenu>("MainMenu");
Console.WriteLine("1. Main menu: Continue shown " + menu.continueButton.activeSelf + ", sound on " + menu.soundButtonOn.activeSelf + ", music on " + menu.musicButtonOn.activeSelf);
menu.OnSoundOnButton();
menu.OnMusicOnButton();
Console.WriteLine("3. Sound off: click " + Scenes.Clicked() + "; music off: menu music muted " + menu.audioSource.mute);
menu.OnSoundOffButton();
menu.OnMusicOffButton();
Console.WriteLine("3. Sound on: click " + Scenes.Clicked() + "; music on: menu music muted " + menu.audioSource.mute);
bool quit = false;
// Application.Quit only raises this event, so the flag records whether the menu asked to quit.
Application.quitting += () => quit = true;
Input.SetKey(KeyCode.Escape, false);
Engine.Frame();
Console.WriteLine("4. Back key on the main menu: quit " + quit);

menu.OnNewGameButton();
// Two frames: a load asked for by the handler happens at the end of the first, and the new scene's
// scripts get Start in the second.
Engine.Frame(2);
SelectLevel picker = Scenes.Find<SelectLevel>("SelectLevel");
Console.WriteLine("2. New game: " + Application.loadedLevelName + " opened");
for (int i = 0; i < 3; i++) {
	SelectLevelItem item = picker.items[i];
	Console.WriteLine("5. Level " + i + ": locked " + item.lockSprite.activeSelf + ", complete " + item.levelCompleteLabel.activeSelf + ", best time shown " + item.timeLabel.gameObject.activeSelf + ", stars shown " + item.starsWidget.activeSelf);
}
picker.scrollScript.CenterOn(picker.items[1].transform);
Engine.Frame();
Console.WriteLine("6. Scrolled to level 1: label " + picker.currentLevelLabel.text + ", click " + Scenes.Clicked());
picker.Play();
Engine.Frame();
Console.WriteLine("6. Play on locked level 1: still in " + Application.loadedLevelName + ", click " + Scenes.Clicked());
picker.scrollScript.CenterOn(picker.items[0].transform);
Engine.Frame();
picker.Play();
Engine.Frame(2);

Loading loading = Scenes.Find<Loading>("Loading");
// Application.EndFrame raises each pending async load by 0.3 a frame, capped at 0.9, so three
// frames take one from 0 to 0.9; it loads at that frame's end only if allowSceneActivation is
// true.
Engine.Frame(3);
Console.WriteLine("7. Loading: bar " + loading.loadingBar.fillAmount + ", message \"" + loading.message.text + "\", fade " + loading.message.GetComponent<TweenAlpha>().enabled);
loading.TapToContinue();
Engine.Frame(2);

Game game = Scenes.Find<Game>("Game");
Console.WriteLine("8. " + Application.loadedLevelName + ": level " + LevelsManager.CurrentLevel + ", state " + game.state + ", time scale " + Time.timeScale);
game.Play();
Engine.Frame();
Console.WriteLine("8. Play: state " + game.state + ", time scale " + Time.timeScale + ", game GUI " + game.gameGUI.activeSelf);
// A press is seen through GetKeyDown in the first of the two frames only; the second frame runs
// with the key cleared.
Input.SetKey(KeyCode.Escape, true);
Engine.Frame(2);
Console.WriteLine("8. Escape: state " + game.state + ", time scale " + Time.timeScale + ", pause GUI " + game.pauseGUI.activeSelf);
Input.SetKey(KeyCode.Escape, true);
Engine.Frame();
Console.WriteLine("8. Escape again: state " + game.state);

Aim aim = Scenes.Find<Aim>("Aim");
// The crosshair colours are (1,1,1) for free aim and (1,0,0) on an enemy, so a zero green channel
// marks the enemy tint.
Console.WriteLine("10. Crosshair on the door: marker " + aim.marker.transform.position + ", crosshair at " + aim.aim.transform.localPosition + ", enemy tint " + (aim.aim.color.g == 0));
PlayerTank player = Scenes.Find<PlayerTank>("Player");
EnemyGun enemy = Scenes.Find<EnemyGun>("Enemy");
// The gun is a child of the player, and LookAt turns it in world space toward the enemy at (20, 0,
// 50).
player.gun.LookAt(enemy.transform.position);
Engine.Frame();
Console.WriteLine("10. Crosshair on the enemy: enemy tint " + (aim.aim.color.g == 0));

HitableObject door = Scenes.Find<HitableObject>("Door");
// The door at (0,1,20) is straight ahead of the gun at (0,1,0): a ray along +z meets its radius-1
// sphere at t = 20 - 1 = 19 in Physics.Raycast.
player.gun.LookAt(door.transform.position);
player.Fire();
Engine.Frame(4);
// Instantiate names each copy after its source plus (Clone), which is how the spawned particle is
// found; HitableObject.Hit takes the shell's 40 damage from the door's 100.
Console.WriteLine("12. Shell on the door: health " + door.health + ", hit particle " + (GameObject.Find("HitParticle(Clone)") != null));
player.gun.LookAt(enemy.transform.position);
player.Fire();
Engine.Frame(8);
// AddForceAtPosition adds force divided by mass, and the enemy's mass is 1000, so a push shows as
// a small velocity.
Console.WriteLine("12. Shell on the enemy: health " + enemy.GetComponent<HitableObject>().health + ", pushed to " + enemy.GetComponent<Rigidbody>().velocity);

// Fifty frames of 0.02 s make one second of game time at time scale 1.
Engine.Frame(50);
Console.WriteLine("14. Enemy turret after 1 s: turret " + enemy.turretAngle.ToString("F1") + ", gun " + enemy.gunAngle.ToString("F1"));
enemy.Shoot();
Console.WriteLine("14. Enemy shot: sound " + enemy.audioSource.played.name);
Engine.Frame(8);
// The enemy shell's damage is 20, so one hit takes the player's health from 100 to 80.
Console.WriteLine("13. Enemy shell on the player: health " + player.GetComponent<HitableObject>().health + ", hit sounds " + player.hitSounds);

Base capturePoint = Scenes.Find<Base>("Base");
player.transform.position = capturePoint.transform.position;
// Engine never sends OnTriggerEnter, so the message goes to the capture point by hand, with the
// player's collider, after the player is moved onto it.
capturePoint.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
Engine.Frame(50);
Console.WriteLine("11. Capture point after 1 s: bar " + capturePoint.catchProgressBarSprite.fillAmount.ToString("F2") + ", owner " + capturePoint.owner);
Engine.Frame(55);
Console.WriteLine("11. Capture point after 2 s: owner " + capturePoint.owner + ", minimap green " + capturePoint.minimapRenderer.material.color.g);

game.Win(2, 75.3f);
Engine.Frame();
Console.WriteLine("9. Win: time " + game.resultTimeLabel.text + ", best " + game.bestTimeLabel.text + ", stars " + game.starSprites[0].spriteName + " " + game.starSprites[1].spriteName + " " + game.starSprites[2].spriteName);
game.NextLevel();
game = ThroughLoading();
Console.WriteLine("9. Next: " + Application.loadedLevelName);
game.Play();
game.Lose();
Engine.Frame();
Console.WriteLine("9. Lose: lose GUI " + game.loseGUI.activeSelf);
game.Restart();
game = ThroughLoading();
Console.WriteLine("9. Restart: " + Application.loadedLevelName);
game.Win(3, 60);
game.LoadMenu();
Engine.Frame(2);
picker = Scenes.Find<SelectLevel>("SelectLevel");
SelectLevelItem first = picker.items[0];
Console.WriteLine("9. Menu after a win: picker label " + picker.currentLevelLabel.text + "; level 0 " + first.timeLabel.text + ", stars " + first.starsSprites[0].spriteName + " " + first.starsSprites[1].spriteName + " " + first.starsSprites[2].spriteName);
Input.SetKey(KeyCode.Escape, false);
Engine.Frame(2);
Console.WriteLine("6. Back: " + Application.loadedLevelName + ", Continue shown " + Scenes.Find<MainMenu>("MainMenu").continueButton.activeSelf);
// The object is still found after several loads because Application.EndFrame removes only objects
// whose root DontDestroyOnLoad has not marked as kept.
Console.WriteLine("15. Click sound: UISounds kept across loads, last clip " + Scenes.Find<AudioSource>("UISounds(Clone)").clip.name);

// Waits out the loading screen, taps it, and returns the loaded level's Game.
static Game ThroughLoading() {
	// Five frames are more than the three an async load needs to reach its 0.9 cap; after the tap,
	// two frames let the level load at the first frame's end and run Start in the second.
	Engine.Frame(5);
	Scenes.Find<Loading>("Loading").TapToContinue();
	Engine.Frame(2);
	return Scenes.Find<Game>("Game");
}
