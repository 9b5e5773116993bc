/// <summary>
/// Bullet colors, passed with the size and name when a bullet is taken from the pool.
/// </summary>
public enum NpcBulletColor
{
	Blue,
	Red,
}
