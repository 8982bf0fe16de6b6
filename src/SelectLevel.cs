/*
 * Runs the level picker for three levels. On start it fills each item from LevelsManager's stored
 * access, completion, best time and result, then centres the scroller on the current level. Each
 * frame it follows whichever item the scroller has centred. Play opens that level through the
 * Loading scene only if it is unlocked.
 */
using UnityEngine;

public class SelectLevel : MonoBehaviour {

	private int currentLevel;
	private LevelParams[] levelParams;

	public UILabel currentLevelLabel;
	public SelectLevelItem[] items;
	public UICenterOnChild scrollScript;



	void Start () {
		currentLevel = LevelsManager.CurrentLevel;
		ReadLevelParams();
		scrollScript.CenterOn (items [currentLevel].transform);
		currentLevelLabel.text = (currentLevel + 1).ToString();
	}

	void Update( )
	{
		if (Input.GetKeyUp(KeyCode.Escape) && !FSBannerP.isBanner) {
			Escape();				
		}
		
		// Item names must be "Level" plus their index in items. For example, centring "Level2"
		// sets currentLevel to 2 and shows label 3, and the click sounds once per change.
		if (scrollScript.centeredObject.name != items [currentLevel].gameObject.name) {
			currentLevel = int.Parse(scrollScript.centeredObject.name.Substring("Level".Length));
			currentLevelLabel.text = (currentLevel + 1).ToString ();
			UISounds.PlayClick ();
		}
	}

	private void ReadLevelParams()
	{
		levelParams = new LevelParams [3];
		for (int i = 0;i < levelParams.Length;i++)
		{
			levelParams[i].enabled = LevelsManager.CheckLevelAccess(i);
			levelParams[i].complete = LevelsManager.CheckLevelComplete(i);
			levelParams[i].time = LevelsManager.GetLevelTime(i);
			levelParams[i].result = LevelsManager.GetLevelResult(i);
			// Level 0 is always playable, whatever the stored access says.
			if (i == 0) {
				levelParams [i].enabled = true;
			}

			items[i].lockSprite.SetActive(!levelParams[i].enabled);
			items[i].levelCompleteLabel.SetActive(levelParams[i].complete);

			// A stored time of zero or less hides the best-time label.
			if(levelParams[i].time > 0)
			{
				items[i].timeLabel.gameObject.SetActive(true);
				items[i].timeLabel.text = "Best time: " + Timer.ToString(levelParams[i].time);
			}
			else
			{
				items[i].timeLabel.gameObject.SetActive(false);
			}

			// A result above -5 shows the stars. Result 1 lights only the first star, and result 3
			// or more lights all three.
			if(levelParams[i].result > -5)
			{
				items[i].starsWidget.SetActive(true);
				items[i].starsSprites[0].spriteName = (levelParams[i].result > 0) ? "star" : "star_empty";
				items[i].starsSprites[1].spriteName = (levelParams[i].result > 1) ? "star" : "star_empty";
				items[i].starsSprites[2].spriteName = (levelParams[i].result > 2) ? "star" : "star_empty";
			}
			else
			{
				items[i].starsWidget.SetActive(false);
			}
		}
	}

	public void Play()
	{
		UISounds.PlayClick ();
		if (levelParams[currentLevel].enabled)
		{
			LevelsManager.CurrentLevel = currentLevel;
			Application.LoadLevel("Loading");
		}
	}

	public void Escape()
	{
		UISounds.PlayClick ();
		Application.LoadLevel("MainMenu");
	}
}
