/// <summary>
/// One value, GroupSpawn, numbered 0 and so the default.
/// </summary>
public enum GeneralSpawnType
{
	GroupSpawn,
}
