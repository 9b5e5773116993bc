/// <summary>
/// Kinds of special weapon action, with None first as the default zero value.
/// </summary>
public enum WeaponSpecialActionType
{
	None,
	MoveRadius,
	Explosion,
	Dot,
}
