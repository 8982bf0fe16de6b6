using UnityEngine;

/// <summary>
/// The sound and music settings, on by default and kept in PlayerPrefs.
/// </summary>
public static class Sounds {
	
	public static bool SoundEnabled {
		get { return PlayerPrefs.GetInt("SoundEnabled", 1) == 1; }
		set { PlayerPrefs.SetInt("SoundEnabled", value ? 1 : 0); }
	}
	
	public static bool MusicEnabled {
		get { return PlayerPrefs.GetInt("MusicEnabled", 1) == 1; }
		set { PlayerPrefs.SetInt("MusicEnabled", value ? 1 : 0); }
	}
}
