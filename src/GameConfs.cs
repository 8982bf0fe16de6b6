/// <summary>
/// Inspector flags that choose whether Game shows the time and star widgets.
/// </summary>
[System.Serializable]
public struct GameConfs
{
	public bool useTime;
	public bool useResult;
}
