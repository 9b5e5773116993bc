/// <summary>
/// Kinds of bullet action; Weapon_askalon sets Splash on each bullet it fires.
/// </summary>
public enum WeaponActionType
{
	none,
	ComeBack,
	Splash,
}
