/// <summary>
/// none is -1; normal, special and freePlay are 0 to 2.
/// </summary>
public enum StageType
{
	none = -1,
	normal,
	special,
	freePlay,
}
