/// <summary>
/// Bullet sizes, passed with the color and name when a bullet is taken from the pool.
/// </summary>
public enum NpcBulletSize
{
	M,
	L,
	L2,
}
