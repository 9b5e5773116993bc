// The boot scene (CARTONScene) and the Start scene through the Player's scene files and the game's network layer,
// with the server stand-in (stubs/GameServer, built with the tests) as a process on a free loopback port; and the rules
// they rest on: AES as the server decrypts it, a refusal's code shown as its text, retry resending the same request.
using System;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using NetworkModule;
using UnityEngine;
using Xunit;

public class StartSceneTests : GameTest, IClassFixture<GameTest.Server>
{
	UIMessageBox box;

	public StartSceneTests(Server server)
	{
		Connect(server, "CARTONScene", "Start"); // a fresh install: nothing saved, in memory either
	}

	// the Start scene, its first second past (the loading cover of its start is gone)
	StartScene LoadStart()
	{
		PlayerLoop.LoadScene("Start");
		Frames(70);
		box = UnityEngine.Object.FindObjectOfType<UIMessageBox>();
		return UnityEngine.Object.FindObjectOfType<StartScene>();
	}

	// what the typed commands do: the start button, then the name typed and sent
	void SendName(StartScene start, string name)
	{
		// The start button is pressed only when the name panel is closed, so a second call after a
		// refusal types into the panel already open.
		if (!start.userNameInputPanel.activeSelf) start.gameObject.SendMessage("OnStartGameButtonClick");
		GameObject.Find("UserName").GetComponent<UIInput>().value = name;
		start.gameObject.SendMessage("OnUserNameSendButtonClick");
		// One frame lets the send be handled; the length check is local and shows its message
		// within it.
		Frames(1);
	}

	/// <summary>
	/// Capped at 3000 frames so a stuck scene fails the assert instead of hanging the run.
	/// </summary>
	bool Reaches(string scene) { return FramesUntil(() => Application.loadedLevelName == scene, 3000); }

	/// <summary>
	/// Null while the box is hidden, so Assert.Null means nothing is shown.
	/// </summary>
	string Shown { get { return box.checkShow() ? box.messageLabel.text : null; } }

	int SavedUserId { get { return PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.userId); } }

	[Fact]
	public void BundlesComeFromTheCdnTheContainersLoadAndStartShowsTheVersion()
	{
		// With the cache empty the bundles must be fetched again, which the server's output then
		// shows.
		Caching.CleanCache();
		// The private static instance is set to null so the assert below sees a container filled
		// by this boot, not one left by an earlier test.
		FieldInfo stages = typeof(StageContainer).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
		stages.SetValue(null, null);
		// The byte order mark and newline are trimmed so int.Parse takes the text.
		string appVersion = new HttpClient().GetStringAsync(server.Url + "cdn/gamedata-1-6-22/appVersion.txt").Result.Trim('\uFEFF', '\n');

		PlayerLoop.LoadScene("CARTONScene");
		Assert.True(Reaches("Start"), log.ToString());

		Assert.Equal(int.Parse(appVersion), PlayerBaseInformationManager.Instance.appVersion);
		Assert.Contains("/cdn/gamedata-1-6-22/Xmls.unity3d -> ", server.Output);
		Assert.NotEmpty(AssetBundleManager.GetAssetNamesInBundle("Xmls"));
		Assert.NotEmpty(((StageContainer)stages.GetValue(null)).Elements); // loaded by loadOnceData (LoadAntecedence)
		Frames(2);
		Assert.Equal("Ver. 1.6.22." + appVersion, GameObject.Find("Version").GetComponent<UILabel>().text);
	}

	[Fact]
	public void ABadLengthIsRefusedAFreeNameMakesTheAccountAndLogsInTheSameNameIsTaken()
	{
		StartScene start = LoadStart();
		SendName(start, "T");
		// 2 and 8 are the length bounds the message shows; "T" has one character.
		Assert.Equal(string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_NICKNAME_WRONGLENGTH), 2, 8), Shown);
		box.onOkButtonClick();

		SendName(start, "Sam");
		Assert.True(Reaches("Tutorial"), log.ToString()); // a first run goes through the tutorial
		Assert.Equal("Sam", PlayerBaseInformationManager.Instance.USER_NAME);
		Assert.NotEqual(0, SavedUserId);
		Assert.Equal(Post("load_user_info", "{}", SavedUserId).GetProperty("gold").GetInt32(), PlayerBaseInformationManager.Instance.gold);

		PlayerStatusManager.Instance.deleteAllData(); // another phone
		start = LoadStart();
		SendName(start, "Sam");
		// This refusal comes from the server, so frames pass before it shows.
		Assert.True(FramesUntil(() => Shown != null));
		Assert.Equal(Localization.Get(LocalizationTag.SERVER_MESSAGE_20006), Shown);
		Assert.True(start.userNameInputPanel.activeSelf);
		Assert.Equal(0, SavedUserId);
	}

	[Fact]
	public void TheSavedAccountLogsInAndReachesTheLobby()
	{
		SendName(LoadStart(), "Tom");
		Assert.True(Reaches("Tutorial"), log.ToString());
		string saved = PlayerPrefs.GetString("SaveData");
		// The copy taken above is put back after the reset, as the saved data is all that survives
		// a restart.
		PlayerStatusManager.Instance.deleteAllData(); // the game restarted: only what was saved is left
		PlayerBaseInformationManager.Instance.reset();
		PlayerPrefs.SetString("SaveData", saved);

		LoadStart().gameObject.SendMessage("OnStartGameButtonClick");
		Assert.True(Reaches("Lobby"), log.ToString());
		Assert.Equal("Tom", PlayerBaseInformationManager.Instance.USER_NAME);
	}

	[Fact]
	public void ResetClearsTheSavedAccount()
	{
		SendName(LoadStart(), "Rex");
		Assert.True(Reaches("Tutorial"), log.ToString());
		Assert.NotEqual("", PlayerPrefs.GetString("SaveData"));

		StartScene start = LoadStart();
		start.gameObject.SendMessage("OnResetLocalDataButtonClick");
		Assert.Equal("Local data has been cleared.", Shown);
		Assert.Equal("", PlayerPrefs.GetString("SaveData"));
		Assert.Equal(0, SavedUserId);
		box.onOkButtonClick();
		start.gameObject.SendMessage("OnStartGameButtonClick"); // nothing to log in with: the name is asked for
		Assert.True(start.userNameInputPanel.activeSelf);
	}

	[Fact]
	public void EscapeAsksToQuitAndWithTheServerDownRetryWorksOnceItIsBack()
	{
		StartScene start = LoadStart();
		Input.PressKey(KeyCode.Escape);
		Frames(2);
		Assert.Equal(Localization.Get(LocalizationTag.UI_MESSAGE_GAMEQUIT), Shown);
		Input.PressKey(KeyCode.Escape); // closes it
		Frames(2);
		Assert.Null(Shown);

		// The finally restarts the server even when an assert fails, as the other tests in this
		// class share it.
		server.Stop();
		try
		{
			SendName(start, "Una");
			Assert.True(FramesUntil(() => Shown != null));
			Assert.Equal("NetworkError", Shown);
			Assert.True(box.okButtonSprite.gameObject.activeSelf && box.cancelButtonSprite.gameObject.activeSelf); // retry / end
		}
		finally { server.Start(); }
		box.onOkButtonClick(); // retry: id_check for "Una" again, then the account is made and logs in
		Assert.True(Reaches("Tutorial"), log.ToString());
		Assert.Equal("Una", PlayerBaseInformationManager.Instance.USER_NAME);
	}

	[Fact]
	public void AesCipherTextDecryptsAsTheServerDoesAndTheServerTakesItsLogin()
	{
		// 32 ASCII characters make a 32-byte key, so AES-256.
		string key = "0123456789abcdefABCDEF0123456789", plain = "fedcba9876543210fedcba9876543210";
		string cipher = AESEncryption.encryptStringByKey(plain, key);
		Assert.NotEqual(cipher, AESEncryption.encryptStringByKey(plain, key)); // a fresh IV each time
		byte[] bytes = Convert.FromBase64String(cipher);
		using (Aes aes = Aes.Create())
		{
			aes.Key = Encoding.UTF8.GetBytes(key);
			// The first 16 bytes are the IV and the rest is the CBC cipher text.
			aes.IV = bytes[..16];
			Assert.Equal(plain, Encoding.UTF8.GetString(aes.DecryptCbc(bytes[16..], aes.IV)));
		}

		JsonElement account = Post("create_account", "{\"user_name\":\"Aes\"}");
		int id = account.GetProperty("user_id").GetInt32();
		string unique = account.GetProperty("unique_id").GetString(), publicKey = account.GetProperty("public_key").GetString();
		Assert.Equal(0, Post("login", Login(id, AESEncryption.encryptStringByKey(unique, publicKey))).GetProperty("result").GetInt32());
		// Encrypting with a key other than the account's public key is refused with 20012.
		Assert.Equal(20012, Post("login", Login(id, AESEncryption.encryptStringByKey(unique, key))).GetProperty("result").GetInt32());
	}

	static string Login(int id, string encrypted) { return "{\"data\":[" + id + ",\"" + encrypted + "\"]}"; }

	[Fact]
	public void ARefusalShowsTheTextOfItsCodeWithOkOnlyAndOkSendsNothingAgain()
	{
		SendName(LoadStart(), "Kim");
		Assert.True(Reaches("Tutorial"), log.ToString());
		// A different public key makes the next login send a unique id the server cannot decrypt.
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.publicKey, "0123456789abcdefABCDEF0123456789");

		LoadStart().gameObject.SendMessage("OnStartGameButtonClick");
		Assert.True(FramesUntil(() => Shown != null));
		Assert.Equal(Localization.Get(LocalizationTag.SERVER_MESSAGE_20012), Shown); // the unique id did not decrypt
		Assert.False(box.cancelButtonSprite.gameObject.activeSelf); // OK, no retry / end
		Assert.Equal(Localization.Get(LocalizationTag.UI_MENU_OK), box.okButtonLabel.text);

		string refused = "login user " + SavedUserId + " -> 20012";
		// Split gives one more piece than the refusal lines logged, so equal counts before and
		// after OK mean no login was sent again.
		int sent = server.Output.Split(refused).Length;
		box.onOkButtonClick();
		// 120 frames give any resend time to reach the server.
		Frames(120);
		Assert.Null(Shown);
		Assert.Equal(sent, server.Output.Split(refused).Length);
		Assert.Equal("Start", Application.loadedLevelName);
	}

	[Fact]
	public void TermsAgreedBeforeTheFirstStartAreNotAskedAgain()
	{
		PlayerPrefs.SetString("Language", "Korean"); // the terms are asked in Korean only
		try
		{
			StartScene start = LoadStart();
			Assert.True(start.termsAndConditionsPanel.activeSelf);
			start.termsAndConditionsPanel.SendMessage("OnUpperOkButtonClick");
			start.termsAndConditionsPanel.SendMessage("OnLowerOkButtonClick");
			Assert.True(FramesUntil(() => !start.termsAndConditionsPanel.activeSelf));
			SendName(start, "Terms"); // no account yet: the local data is reset first
			Assert.True(Reaches("Tutorial"), log.ToString());

			string saved = PlayerPrefs.GetString("SaveData"); // a restart: only what was saved is left
			PlayerStatusManager.Instance.deleteAllData();
			PlayerBaseInformationManager.Instance.reset();
			PlayerPrefs.SetString("SaveData", saved);
			// Set again so the panel stays hidden only because the agreement was remembered, not
			// because of the language.
			PlayerPrefs.SetString("Language", "Korean");
			Assert.False(LoadStart().termsAndConditionsPanel.activeSelf);
		}
		finally { Localization.language = "English"; }
	}
}
