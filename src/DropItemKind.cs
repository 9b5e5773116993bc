/// <summary>
/// Order matters: DropItemAction maps kind n to BuffType n-1, and its random change casts 2 to 7,
/// which gives shield through scoreBonus.
/// </summary>
public enum DropItemKind
{
	Soul,
	PowerUp,
	shield,
	hp,
	atk,
	burst,
	goldBonus,
	scoreBonus,
}
