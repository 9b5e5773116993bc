/// <summary>
/// none is -1, easy to hard are 0 to 2, and diff_1 equals easy.
/// </summary>
public enum StageDifficulty
{
	none = -1,
	easy,
	normal,
	hard,
	diff_1 = easy,
}
