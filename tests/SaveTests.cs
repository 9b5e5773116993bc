// The player's saved state through PlayerPrefs, and the exp table read through Resources as the lobby uses it.
using System;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
	[Fact]
	public void StatusSavedOnlyWithAUserAndReadBackByAFreshManager()
	{
		Scene("Lobby", () => { });
		var saved = new PlayerStatusManager();
		saved.initialize();
		saved.setValue(PlayerStatusManager.PlayerStatus.attendanceDay, 3);
		saved.setValue(PlayerStatusManager.PlayerStatus.lastLoginTime, new DateTime(2026, 12, 1));
		saved.setValue(PlayerStatusManager.PlayerStatus.gameScore, new float[] { 10f, 20f, 30f });
		saved.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.reward);

		saved.SaveData(); // out of the Start scene, nobody's data is saved before there is a user name
		Assert.Equal("", PlayerPrefs.GetString("SaveData"));

		PlayerBaseInformationManager.Instance.USER_NAME = "Pilot";
		saved.SaveData();
		// A new manager holds nothing in memory, so every value read below comes from PlayerPrefs.
		var loaded = new PlayerStatusManager();
		loaded.initialize();
		loaded.LoadData();

		Assert.Equal(3, loaded.getValue<int>(PlayerStatusManager.PlayerStatus.attendanceDay));
		Assert.Equal(new DateTime(2026, 12, 1), loaded.getValue<DateTime>(PlayerStatusManager.PlayerStatus.lastLoginTime));
		Assert.Equal(new float[] { 10f, 20f, 30f }, loaded.getValue<float[]>(PlayerStatusManager.PlayerStatus.gameScore));
		// a game left at its reward screen comes back to the lobby itself
		Assert.Equal(LobbyScene.LoadState.lobby, loaded.getValue<LobbyScene.LoadState>(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState));
	}

	[Fact]
	public void LevelUpShowsTheBoxOnlyAfterTheFirstCheck()
	{
		UIUserLevelUpBox box = null;
		Scene("Lobby", () =>
		{
			box = Add<UIUserLevelUpBox>("UIUserLevelUpBox");
			box.panel = Add<UIPanel>("Panel", box.gameObject, false);
			box.levelLabel = box.gameObject.AddComponent<UILabel>();
		});
		// Cleared so the first level check only records the level the player came in with.
		ExpContainer.Instance.ResetCheckEnvironment();

		PlayerBaseInformationManager.Instance.exp = 150;
		// In the exp table read through Resources, 150 exp is level 2 and 1000 exp is level 5.
		Assert.Equal(2, ExpContainer.Instance.GetMyUserLevel());
		Assert.False(box.IsShow()); // the level the player came in with is no level-up

		PlayerBaseInformationManager.Instance.exp = 1000;
		Assert.Equal(5, ExpContainer.Instance.GetMyUserLevel());
		Assert.True(box.IsShow());
		Assert.Equal("5", box.levelLabel.text);
	}
}
