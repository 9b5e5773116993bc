/// <summary>
/// Loop mode of bullet rotation; Restart is its only member.
/// </summary>
public enum NpcBulletRotateLoopType
{
	Restart,
}
