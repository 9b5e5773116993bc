/// <summary>
/// Player 0, Enemy 1, and Max 2, which equals the number of values before it.
/// </summary>
public enum TestType
{
	Player,
	Enemy,
	Max,
}
