/// <summary>
/// Bgm play lists for the start, the lobby, alerts and bosses.
/// </summary>
public enum BgmPlayListNames
{
	startBGM,
	lobbyBGM,
	alertBGM,
	bossBGM,
}
