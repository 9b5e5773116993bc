/// <summary>
/// Image quality setting; NONE is its only member here.
/// </summary>
public enum IMAGEQUALITY
{
	NONE,
}
