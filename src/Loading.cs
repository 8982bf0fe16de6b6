/*
 * Loads the level numbered by LevelsManager.CurrentLevel in the background while filling a
 * progress bar. With waitTapIfEnd set, the scene waits to activate until TapToContinue, which
 * comes after the continue button appears.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour
{
	private AsyncOperation asyncOp;

	public GameObject button;
	public UISprite loadingBar;
	public UILabel message;

	public bool waitTapIfEnd;
	// Use this for initialization
	void Start()
	{
		Time.timeScale = 1f;
		StartCoroutine(LoadGame());
	}
	
	// Update is called once per frame
	void Update()
	{
		if (asyncOp != null)
		{
			// Unity's async progress stops at 0.9 while activation is held, so it is scaled to
			// fill the bar: 0.45 shows half and 0.9 shows full.
			loadingBar.fillAmount = Mathf.Clamp01(asyncOp.progress * (1 / 0.9f));
			if (asyncOp.isDone || asyncOp.progress >= 0.9f)
			{
				if (!button.activeSelf)
				{
					button.SetActive(true);
					message.text = "Tap to continue";
					message.gameObject.GetComponent<TweenAlpha>().enabled = true;
				}
			}
		}
	}


	IEnumerator LoadGame()
	{
		OSHookBridge.TryToShowBanner ();
		// D2 pads the number, so level 1 loads "Level01".
		asyncOp = Application.LoadLevelAsync ("Level" + LevelsManager.CurrentLevel.ToString("D2"));
		asyncOp.allowSceneActivation = !waitTapIfEnd;
		yield return asyncOp;
	}

	public void TapToContinue()
	{
		asyncOp.allowSceneActivation = true;
	}
}
