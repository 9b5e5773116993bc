/// <summary>
/// Burst style for character bullets; Default is its only value.
/// </summary>
public enum characterBulletBurstKinds
{
	Default,
}
