// Stand-in for the ad/OS plug-in, written for these scripts: no banner ever shows here.
using UnityEngine;

public static class FSBannerP {
	/// <summary>
	/// True while a full-screen banner shows.
	/// </summary>
	public static bool isBanner;
}

public static class OSHookBridge {
	public static void TryToShowBanner() {
	}

	public static void Quit() { Application.Quit(); }
}
