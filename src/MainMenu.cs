/*
 * Sets up the main menu. It hides Continue when the new-game flag is set, shows one button of each
 * on/off pair to match the saved sound and music flags, and leads to the level picker or quits on
 * Escape.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

	public GameObject newGameButton;
	public GameObject continueButton;
	public GameObject soundButtonOn;
	public GameObject soundButtonOff;
	public GameObject musicButtonOn;
	public GameObject musicButtonOff;
	public AudioSource audioSource;
	
	void Start () {
		if(LevelsManager.NewGameFlag)
		{
			continueButton.SetActive(false);
		}
		soundButtonOn.SetActive(Sounds.SoundEnabled);
		soundButtonOff.SetActive(!Sounds.SoundEnabled);
		musicButtonOn.SetActive(Sounds.MusicEnabled);
		musicButtonOff.SetActive(!Sounds.MusicEnabled);
		audioSource.mute = !Sounds.MusicEnabled;
	}
	
	void Update()
	{
		// Acts on key release rather than press, and is ignored while FSBannerP.isBanner is set.
		if (Input.GetKeyUp(KeyCode.Escape) && !FSBannerP.isBanner) {
			OSHookBridge.Quit();
		}
    }

	public void OnNewGameButton()
	{
		UISounds.PlayClick ();
		LevelsManager.StartNewGame();
		Application.LoadLevel("SelectLevel");
	}

	public void OnContinueButton()
	{
		UISounds.PlayClick ();
		Application.LoadLevel("SelectLevel");
	}

	public void OnSoundOnButton()
	{
		// The flag is cleared before the click, so turning sound off plays no click.
		// OnSoundOffButton sets it first, so turning sound on is heard.
		Sounds.SoundEnabled = false;
		UISounds.PlayClick ();
		soundButtonOn.SetActive(false);
		soundButtonOff.SetActive(true);
	}

	public void OnSoundOffButton()
	{
		Sounds.SoundEnabled = true;
		UISounds.PlayClick ();
		soundButtonOn.SetActive(true);
		soundButtonOff.SetActive(false);
	}

	public void OnMusicOnButton()
	{
		UISounds.PlayClick();
		musicButtonOn.SetActive(false);
		musicButtonOff.SetActive(true);
		Sounds.MusicEnabled = false;
		audioSource.mute = true;
	}

	public void OnMusicOffButton()
	{
		UISounds.PlayClick();
		musicButtonOn.SetActive(true);
		musicButtonOff.SetActive(false);
		Sounds.MusicEnabled = true;
		audioSource.mute = false;
	}
}
