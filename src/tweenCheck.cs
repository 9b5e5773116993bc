/// <summary>
/// Tween check modes; distance is the only value.
/// </summary>
public enum tweenCheck
{
	distance,
}
