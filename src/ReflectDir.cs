/// <summary>
/// Four sides, LEFT, RIGHT, TOP and BOTTOM, numbered 0 to 3.
/// </summary>
public enum ReflectDir
{
	LEFT,
	RIGHT,
	TOP,
	BOTTOM,
}
