/// <summary>
/// Drop item type of an npc; NONE is its only member here.
/// </summary>
public enum NpcDropItemType
{
	NONE,
}
