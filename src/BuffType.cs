/// <summary>
/// Buff kinds; DropItemAction maps the drop kinds PowerUp through scoreBonus onto the first seven
/// in this order, and reviveBuff is outside that mapping.
/// </summary>
public enum BuffType
{
	powerBuff,
	shieldBuff,
	hpBuff,
	atkBuff,
	burstBuff,
	GoldBonusBuff,
	ScoreBonusBuff,
	reviveBuff,
}
