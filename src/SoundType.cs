/// <summary>
/// none is 0, and the five sounds follow, numbered from 1.
/// </summary>
public enum SoundType
{
	none,
	InGame_Npc_Hit,
	InGame_Npc_Dead_Small,
	InGame_Npc_Dead_Medium,
	InGame_Npc_Dead_MiddleBoss,
	InGame_Player_Get_Soul,
}
