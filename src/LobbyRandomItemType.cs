/// <summary>
/// Four values, numbered 0 to 3 in the order they are declared.
/// </summary>
public enum LobbyRandomItemType
{
	AttackPotion,
	HpPotion,
	GoldBonus,
	ScoreBonus,
}
