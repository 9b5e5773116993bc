/// <summary>
/// Object kinds: None (0), then six types such as GameObject and AudioClip.
/// </summary>
public enum objectType
{
	None,
	GameObject,
	Texture2D,
	AudioSource,
	AudioClip,
	Text,
	FsmTemplate,
}
