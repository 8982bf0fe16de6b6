/*
 * Runs one level scene. A single Game object registers itself as the static Instance and holds the
 * level's state. Each frame it maps that state to a global time scale, an Escape-key action and
 * which of four GUI panels is shown. Win and Lose are the public ways to end a run, and the
 * buttons call Play, Pause, Restart, LoadMenu and NextLevel. Restart and NextLevel go through the
 * Loading scene, which loads the level named from LevelsManager.CurrentLevel.
 */
using UnityEngine;

public class Game : MonoBehaviour
{
	public static Game Instance;

	public enum GameState
	{
		None,
		Action,
		Game,
		Pause,
		Win,
		Lose
	}
	public GameState state;

	public GameConfs confs;

	public GameObject gameGUI;
	public GameObject pauseGUI;
	public GameObject winGUI;
	public GameObject loseGUI;

	public GameObject resultTimeGO;
	public GameObject bestTimeGO;
	public UILabel resultTimeLabel;
	public UILabel bestTimeLabel;

	public GameObject starsWidget;
	public UISprite[] starSprites;

	public AudioSource audioSource;

	public float timeScale = 1f;

	public int enemyLayerNum = 11;
	public int hitableLayerNum = 10;

	void Awake()
	{
		Game.Instance = this;

		state = GameState.None;
		// The level number is the scene name after its "Level" prefix, so "Level02" gives 2; a
		// scene named any other way makes int.Parse throw.
		LevelsManager.CurrentLevel = int.Parse(Application.loadedLevelName.Substring("Level".Length));

		resultTimeGO.SetActive(confs.useTime);
		bestTimeGO.SetActive(confs.useTime);
		starsWidget.SetActive(confs.useResult);
	}

	void Update()
	{
		// None and Pause freeze time, Action and Game run it at 1, and Win and Lose use the
		// timeScale field. The tolerance skips the write when the value is already close enough.
		switch (state)
		{
		case GameState.None:
			if (Time.timeScale > 0.00001f)
			{
				Time.timeScale = 0f;
			}
			break;
		
		case GameState.Action:
			if (Time.timeScale < 1f - 0.00001f) {
				Time.timeScale = 1;
			}
			break;
		
		case GameState.Game:
			if (Time.timeScale < 1f - 0.00001f)
			{
				Time.timeScale = 1f;
			}
			// Escape toggles between Game and Pause, and on the Win or Lose screen leaves for the
			// picker. It is ignored while FSBannerP.isBanner is set.
			if (Input.GetKeyDown(KeyCode.Escape) && !FSBannerP.isBanner) {
				Pause();
			}
			break;

		case GameState.Pause:
			if (Time.timeScale > 0.00001f)
			{
				Time.timeScale = 0f;
			}
			if (Input.GetKeyDown(KeyCode.Escape) && !FSBannerP.isBanner) {
				Play();
			}
			break;

		case GameState.Win:
			Time.timeScale = timeScale;
			if (Input.GetKeyDown(KeyCode.Escape) && !FSBannerP.isBanner) {
				LoadMenu();
			}
			break;

		case GameState.Lose:
			Time.timeScale = timeScale;
			if (Input.GetKeyDown(KeyCode.Escape) && !FSBannerP.isBanner) {
				LoadMenu();
			}
			break;

		default:
			break;
		}

		ShowGUI();
	}

	void FixedUpdate()
	{
		switch (state)
		{
			case GameState.Game:
			{
				break;
			}
			default:
			{
				break;
			}
		}
	}

	void ShowGUI()
	{
		ShowSomeGUI(GameState.Game, gameGUI);
		ShowSomeGUI(GameState.Pause, pauseGUI);
		ShowSomeGUI(GameState.Win, winGUI);
		ShowSomeGUI(GameState.Lose, loseGUI);
	}

	void ShowSomeGUI(GameState _state, GameObject _gui)
	{
		// SetActive is called only when a panel's active flag differs from what the state asks
		// for. Only the panel matching state is shown, and None or Action show none of the four.
		if (state == _state && !_gui.activeSelf)
		{
			_gui.SetActive(true);
		}
		else if (state != _state && _gui.activeSelf)
		{
			_gui.SetActive(false);
		}
	}

	public void Win(int result, float time)
	{
		state = GameState.Win;
		LevelsManager.SetLevelComplete(LevelsManager.CurrentLevel, result, time);
		resultTimeLabel.text = Timer.ToString(time);
		bestTimeLabel.text = Timer.ToString(LevelsManager.GetLevelTime(LevelsManager.CurrentLevel));
		for (int i = 0; i < starSprites.Length; i++)
		{
			// One star lights for each point of result. With three sprites and result 2, sprites 0
			// and 1 show "star" and sprite 2 shows "star_empty".
			starSprites[i].spriteName = (result > i) ? "star" : "star_empty";
		}
	}

	public void Lose()
	{
		state = GameState.Lose;
	}

	public void Play()
	{
		UISounds.PlayClick();
		state = GameState.Game;
	}

	public void Pause()
	{
		UISounds.PlayClick();
		state = GameState.Pause;
	}

	public void Restart()
	{
		UISounds.PlayClick();
		Application.LoadLevel("Loading");
	}

	public void LoadMenu()
    {
		OSHookBridge.TryToShowBanner ();
		UISounds.PlayClick();
		// A win below the last level advances CurrentLevel before the picker opens, so the picker
		// centres on the next level.
		if (state == GameState.Win && LevelsManager.CurrentLevel < 2) {
			LevelsManager.CurrentLevel++;
		}
		Application.LoadLevel("SelectLevel");
	}

	public void NextLevel()
	{
		UISounds.PlayClick();
		// From levels 0 and 1 this goes on to the next level. From the last level, 2, it returns
		// to the picker.
		if (LevelsManager.CurrentLevel < 2) {
			LevelsManager.CurrentLevel++;
			Application.LoadLevel("Loading");
		} else {
			OSHookBridge.TryToShowBanner ();
			Application.LoadLevel("SelectLevel");
		}
	}
}
