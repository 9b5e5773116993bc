/// <summary>
/// Easing curve kinds: linear, ease-in, ease-out and ease-in-out.
/// </summary>
public enum curveType
{
	Linear,
	EaseIn,
	EaseOut,
	EaseInOut,
}
