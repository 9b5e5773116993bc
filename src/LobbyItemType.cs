/// <summary>
/// Five values, numbered 0 to 4 in the order they are declared.
/// </summary>
public enum LobbyItemType
{
	BurningSoul,
	SuperCharge,
	MaxPower,
	DodgeChance,
	SuperBurstCapsule,
}
