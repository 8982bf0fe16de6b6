/// <summary>
/// Formats times for the labels.
/// </summary>
public static class Timer {
	
	/// <summary>
	/// Whole minutes and seconds as mm:ss, so 75.3 gives "01:15".
	/// </summary>
	public static string ToString(float seconds) {
		int s = (int)seconds;
		return (s / 60).ToString("D2") + ":" + (s % 60).ToString("D2");
	}
}
