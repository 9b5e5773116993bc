/// <summary>
/// A special dungeon's stage level, with open and close times compared as Unix timestamps.
/// </summary>
[System.Serializable]
public class SpecialDungeonInfo
{
	public int stageLevel;
	public double openTime;
	public double closeTime;
}
