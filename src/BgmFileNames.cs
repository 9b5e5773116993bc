/// <summary>
/// Names of the bgm files: start and bgm_lobby.
/// </summary>
public enum BgmFileNames
{
	start,
	bgm_lobby,
}
