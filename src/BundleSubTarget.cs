/// <summary>
/// Four values, numbered 0 to 3 in the order they are declared.
/// </summary>
public enum BundleSubTarget
{
	pcBundle,
	webAndroidBundle,
	localAndroidBundle,
	localIosBundle,
}
