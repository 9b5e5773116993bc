/// <summary>
/// Two values: none is 0 and middleBoss is 1.
/// </summary>
public enum StageClearState
{
	none,
	middleBoss,
}
