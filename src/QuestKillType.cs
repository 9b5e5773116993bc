/// <summary>
/// Kinds of kill a quest counts: Total or StageBoss.
/// </summary>
public enum QuestKillType
{
	Total,
	StageBoss,
}
