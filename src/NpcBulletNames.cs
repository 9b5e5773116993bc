/// <summary>
/// Npc bullet kinds, the Double ones among them; Max ends the list.
/// </summary>
public enum NpcBulletNames
{
	Circle,
	Bar,
	DoubleNormal,
	DoubleNway,
	DoubleCircle,
	Max,
}
