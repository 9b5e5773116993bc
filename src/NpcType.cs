/// <summary>
/// Whether an npc is on the ground or in the air.
/// </summary>
public enum NpcType
{
	Ground,
	Air,
}
