/*
 * Open starts a scene fresh through Scenes and steps one frame. Load goes through
 * Application.LoadLevel and steps two, so settings saved earlier show on arrival. Escape sets the
 * Escape key state and steps one frame. The tests change static progress in LevelsManager, the
 * Sounds flags and FSBannerP.isBanner, so the assembly attribute turns off parallel runs, and each
 * test sets the state it needs before checking.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The menus, through the example's scenes: main menu, level picker, loading screen and click sound.
/// </summary>
public class MenuTests {
	
	/// <summary>
	/// One frame lets the new scene's scripts set up their widgets before the lookup by object
	/// name.
	/// </summary>
	internal static T Open<T>(string scene, string name) {
		Scenes.Open(scene);
		Engine.Frame();
		return Scenes.Find<T>(name);
	}
	
	/// <summary>
	/// Steps two frames before the lookup, the count these tests use after any scene change made
	/// through Application.LoadLevel.
	/// </summary>
	internal static T Load<T>(string scene, string name) {
		Application.LoadLevel(scene);
		Engine.Frame(2);
		return Scenes.Find<T>(name);
	}
	
	/// <summary>
	/// Sets the key state rather than making a press: true holds the key, false releases it, and
	/// each call advances one frame.
	/// </summary>
	internal static void Escape(bool down) {
		Input.SetKey(KeyCode.Escape, down);
		Engine.Frame();
	}
	
	[Fact]
	public void MainMenuShowsContinueOnlyAfterANewGameAndTheSavedSettings() {
		// A fresh start shows no Continue, sound and music on, and the menu audio unmuted.
		MainMenu menu = Open<MainMenu>("MainMenu", "MainMenu");
		Assert.False(menu.continueButton.activeSelf);
		Assert.True(menu.soundButtonOn.activeSelf && menu.musicButtonOn.activeSelf && !menu.audioSource.mute);
		// The On buttons switch their setting off; after the reload, Continue shows and so do the
		// off buttons with the music muted, so both settings outlast the load.
		LevelsManager.StartNewGame();
		menu.OnSoundOnButton();
		menu.OnMusicOnButton();
		menu = Load<MainMenu>("MainMenu", "MainMenu");
		Assert.True(menu.continueButton.activeSelf);
		Assert.True(menu.soundButtonOff.activeSelf && !menu.soundButtonOn.activeSelf);
		Assert.True(menu.musicButtonOff.activeSelf && !menu.musicButtonOn.activeSelf && menu.audioSource.mute);
	}
	
	[Fact]
	public void NewGameClearsProgressAndContinueKeepsIt() {
		MainMenu menu = Open<MainMenu>("MainMenu", "MainMenu");
		LevelsManager.StartNewGame();
		// With level 0 done in 50 seconds with 3 stars and level 1 current, Continue opens the
		// picker on level 1, shown from 1 as "2".
		LevelsManager.SetLevelComplete(0, 3, 50);
		LevelsManager.CurrentLevel = 1;
		menu.OnContinueButton();
		Engine.Frame(2);
		Assert.Equal("2", Scenes.Find<SelectLevel>("SelectLevel").currentLevelLabel.text);
		// New Game wipes that progress: the picker is back on "1", only the first level is open,
		// and it shows no result.
		Load<MainMenu>("MainMenu", "MainMenu").OnNewGameButton();
		Engine.Frame(2);
		SelectLevel picker = Scenes.Find<SelectLevel>("SelectLevel");
		Assert.Equal("1", picker.currentLevelLabel.text);
		SelectLevelItem[] items = picker.items;
		Assert.True(!items[0].lockSprite.activeSelf && items[1].lockSprite.activeSelf && items[2].lockSprite.activeSelf);
		Assert.False(items[0].levelCompleteLabel.activeSelf || items[0].timeLabel.gameObject.activeSelf || items[0].starsWidget.activeSelf);
	}
	
	[Fact]
	public void SoundOffSilencesClicksAndShotsAndMusicOffMutesTheMenu() {
		MainMenu menu = Open<MainMenu>("MainMenu", "MainMenu");
		// Turning music off clicks because sound is still on, and it mutes the menu audio.
		menu.OnMusicOnButton();
		Assert.True(Scenes.Clicked());
		Assert.True(menu.audioSource.mute && !Sounds.MusicEnabled);
		// With sound off the next button is silent, and music comes back unmuted.
		menu.OnSoundOnButton();
		menu.OnMusicOffButton();
		Assert.False(Scenes.Clicked());
		Assert.False(menu.audioSource.mute);
		// Turning sound back on clicks, so the setting changes before the click plays.
		menu.OnSoundOffButton();
		Assert.True(Scenes.Clicked());
		Assert.True(Sounds.SoundEnabled && Sounds.MusicEnabled);
		Scenes.Open("Level00");
		// Sound off also silences the enemy gun's shot.
		Sounds.SoundEnabled = false;
		EnemyGun enemy = Scenes.Find<EnemyGun>("Enemy");
		enemy.Shoot();
		Assert.Null(enemy.audioSource.played);
	}
	
	[Fact]
	public void BackKeyQuitsFromTheMainMenuUnlessABannerShows() {
		Open<MainMenu>("MainMenu", "MainMenu");
		int quits = 0;
		System.Action quit = () => quits++;
		Application.quitting += quit;
		// With a banner up the back key does nothing; once the banner is gone one press quits, so
		// the count ends at 1.
		FSBannerP.isBanner = true;
		Escape(false);
		FSBannerP.isBanner = false;
		Escape(false);
		Application.quitting -= quit;
		Assert.Equal(1, quits);
	}
	
	[Fact]
	public void PickerShowsProgressLocksBestTimeAndStars() {
		Scenes.Open("MainMenu");
		LevelsManager.StartNewGame();
		// 75.3 seconds shows as "Best time: 01:15", and the picker centres the item named Level1
		// for current level 1.
		LevelsManager.SetLevelComplete(0, 2, 75.3f);
		LevelsManager.CurrentLevel = 1;
		SelectLevel picker = Load<SelectLevel>("SelectLevel", "SelectLevel");
		Assert.Equal("Level1", picker.scrollScript.centeredObject.name);
		Assert.Equal("2", picker.currentLevelLabel.text);
		SelectLevelItem done = picker.items[0], open = picker.items[1];
		Assert.True(done.levelCompleteLabel.activeSelf && done.starsWidget.activeSelf);
		Assert.Equal("Best time: 01:15", done.timeLabel.text);
		Assert.Equal(new[] { "star", "star", "star_empty" }, System.Array.ConvertAll(done.starsSprites, s => s.spriteName));
		Assert.False(open.lockSprite.activeSelf || open.levelCompleteLabel.activeSelf || open.timeLabel.gameObject.activeSelf);
		// The third level stays locked because only level 0 is complete.
		Assert.True(picker.items[2].lockSprite.activeSelf);
	}
	
	[Fact]
	public void PickerFollowsTheScrollPlaysOnlyOpenLevelsAndGoesBack() {
		Scenes.Open("MainMenu");
		LevelsManager.StartNewGame();
		SelectLevel picker = Load<SelectLevel>("SelectLevel", "SelectLevel");
		// Centring on an item, as the end of a drag would, makes it the shown level and plays a
		// click.
		picker.scrollScript.CenterOn(picker.items[2].transform);
		Engine.Frame();
		Assert.Equal("3", picker.currentLevelLabel.text);
		Assert.True(Scenes.Clicked());
		// Play on the locked third level clicks but stays in the picker; on the open first level
		// it goes to Loading.
		picker.Play();
		Engine.Frame();
		Assert.True(Scenes.Clicked());
		Assert.Equal("SelectLevel", Application.loadedLevelName);
		picker.scrollScript.CenterOn(picker.items[0].transform);
		Engine.Frame();
		picker.Play();
		Engine.Frame();
		Assert.Equal("Loading", Application.loadedLevelName);
		Load<SelectLevel>("SelectLevel", "SelectLevel");
		// The back key from the picker returns to the main menu.
		Escape(false);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
	
	[Fact]
	public void LoadingFillsTheBarAndActivatesTheLevelOnTap() {
		Scenes.Open("MainMenu");
		LevelsManager.CurrentLevel = 1;
		// With level 1 current, the button is still hidden after two frames; on the third frame
		// the bar is full and the tap prompt shows with its button and fade.
		Loading loading = Load<Loading>("Loading", "Loading");
		Engine.Frame(2);
		Assert.False(loading.button.activeSelf);
		Engine.Frame();
		Assert.Equal(1f, loading.loadingBar.fillAmount, 3);
		Assert.Equal("Tap to continue", loading.message.text);
		Assert.True(loading.button.activeSelf && loading.message.GetComponent<TweenAlpha>().enabled);
		// The scene keeps waiting for the tap two frames later, and the tap then opens Level01.
		Engine.Frame(2);
		Assert.Equal("Loading", Application.loadedLevelName);
		loading.TapToContinue();
		Engine.Frame();
		Assert.Equal("Level01", Application.loadedLevelName);
		Scenes.Open("Loading");
		// With waitTapIfEnd off it moves on by itself after three frames, here to Level00.
		Scenes.Find<Loading>("Loading").waitTapIfEnd = false;
		Engine.Frame(3);
		Assert.Equal("Level00", Application.loadedLevelName);
	}
	
	[Fact]
	public void ClickLoadsTheSoundsPrefabOnceAndKeepsItAcrossLoads() {
		Scenes.Open("MainMenu");
		// The first click creates the sounds object from its prefab; after a load the same source
		// plays the next click, so it is made once and kept.
		UISounds.PlayClick();
		AudioSource source = Scenes.Find<AudioSource>("UISounds(Clone)");
		Assert.Equal("click", source.played.name);
		source.played = null;
		Load<SelectLevel>("SelectLevel", "SelectLevel");
		UISounds.PlayClick();
		Assert.Equal("click", source.played.name);
	}
}
