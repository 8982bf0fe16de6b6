using UnityEngine;

/// <summary>
/// The player's progress over the three levels, kept in PlayerPrefs. Levels are zero-based.
/// </summary>
public static class LevelsManager {
	
	/// <summary>
	/// Below -4, so the picker hides the stars of a level that has no result.
	/// </summary>
	private const int noResult = -10;
	
	/// <summary>
	/// The level being played or picked.
	/// </summary>
	public static int CurrentLevel {
		get { return PlayerPrefs.GetInt("CurrentLevel", 0); }
		set { PlayerPrefs.SetInt("CurrentLevel", value); }
	}
	
	/// <summary>
	/// Set while no game was started yet.
	/// </summary>
	public static bool NewGameFlag {
		get { return PlayerPrefs.GetInt("NewGameFlag", 1) == 1; }
	}
	
	public static void StartNewGame() {
		for (int i = 0; i < 3; i++) {
			PlayerPrefs.SetInt("LevelAccess" + i, 0);
			PlayerPrefs.SetInt("LevelComplete" + i, 0);
			PlayerPrefs.SetFloat("LevelTime" + i, 0);
			PlayerPrefs.SetInt("LevelResult" + i, noResult);
		}
		CurrentLevel = 0;
		PlayerPrefs.SetInt("NewGameFlag", 0);
	}
	
	public static bool CheckLevelAccess(int level) {
		return PlayerPrefs.GetInt("LevelAccess" + level, 0) == 1;
	}
	
	public static bool CheckLevelComplete(int level) {
		return PlayerPrefs.GetInt("LevelComplete" + level, 0) == 1;
	}
	
	/// <summary>
	/// The best time in seconds, 0 for none.
	/// </summary>
	public static float GetLevelTime(int level) {
		return PlayerPrefs.GetFloat("LevelTime" + level, 0);
	}
	
	/// <summary>
	/// The best result, the stars 0 to 3.
	/// </summary>
	public static int GetLevelResult(int level) {
		return PlayerPrefs.GetInt("LevelResult" + level, noResult);
	}
	
	/// <summary>
	/// A win: the level is complete, keeps its lowest time and highest result, and opens the next level.
	/// </summary>
	public static void SetLevelComplete(int level, int result, float time) {
		PlayerPrefs.SetInt("LevelComplete" + level, 1);
		if (GetLevelTime(level) <= 0 || time < GetLevelTime(level)) {
			PlayerPrefs.SetFloat("LevelTime" + level, time);
		}
		if (result > GetLevelResult(level)) {
			PlayerPrefs.SetInt("LevelResult" + level, result);
		}
		PlayerPrefs.SetInt("LevelAccess" + (level + 1), 1);
	}
}
