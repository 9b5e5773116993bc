/// <summary>
/// Achievements; CartonGpgHelper sends each name, via ToString, as the Google Play Games
/// achievement id.
/// </summary>
public enum GameAchievementType
{
	Thanks,
	LuckyGuy,
	K,
}
