/// <summary>
/// Languages the game can apply: Korean, English, Japanese and Chinese.
/// </summary>
public enum ApplyLocalization
{
	Korean,
	English,
	Japanese,
	Chinese,
}
