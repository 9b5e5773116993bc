/// <summary>
/// One ranking entry: an id number, a player name and a high score.
/// </summary>
public struct sRankingInfo
{
	public int s_iGuid;
	public string s_strName;
	public int s_iHighScore;
}
