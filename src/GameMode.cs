/// <summary>
/// Five values numbered 0 to 4; pve and PVE are separate members.
/// </summary>
public enum GameMode
{
	pve,
	PVE,
	pvp,
	Endless,
	lobby,
}
