/// <summary>
/// One value, CircleCollider2D, numbered 0 and so the default.
/// </summary>
public enum ColliderType
{
	CircleCollider2D,
}
