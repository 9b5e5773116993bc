// The tutorial, what the game does with the phone's platform (ads, billing and the push id, Google Play Games, Facebook,
// the capture's share, Escape and pause) and the level-up box, through the Player's scene files (Start, Lobby, Tutorial),
// the game's network layer and the server stand-in as a process (GameTest.Server). The ad, billing and sign-in stand-ins
// are switched only by the tests' own calls, and switched back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// All tests in this class share one server process through the class fixture, so any state a test
/// switches on is switched back in a finally block.
/// </summary>
public class TutorialAndPlatformTests : GameTest, IClassFixture<GameTest.Server>
{
	public TutorialAndPlatformTests(Server server)
	{
		Connect(server, "Start", "Lobby", "Tutorial");
	}

	/// <summary>
	/// GameObject.Find only returns active objects, so a path that is inactive throws here. The one
	/// frame afterwards lets the handler's effect show before the test asserts.
	/// </summary>
	static void Send(string path, string method, object arg = null) { GameObject.Find(path).SendMessage(method, arg); Frames(1); }
	static void Click(string path) { Send("UIPanelOpenManager/" + path, "OnClick"); }
	static void Escape() { Input.PressKey(KeyCode.Escape); Frames(3); }
	static bool Active(string path) { return GameObject.Find("UIPanelOpenManager/" + path) != null; }
	static UIPanelOpenManager.panelOpenState State { get { return UIPanelOpenManager.getPanelOpenState(); } }
	/// <summary>
	/// This is null while the message box is hidden, so tests can assert either that no box is open
	/// or which text it shows.
	/// </summary>
	static string Box { get { UIMessageBox b = UnityEngine.Object.FindObjectOfType<UIMessageBox>(); return b.checkShow() ? b.messageLabel.text : null; } }

	[Fact]
	public void TheTutorialTurnsItsPagesAndReturnsToTheSavedScene()
	{
		Enter(tutorial: true);
		string step = "TutorialScene/Step", slide = "UISlideTouchTutorialPageChange";
		Assert.Equal("1/8", Text(step));
		Assert.Equal(Localization.Get("TUTORIAL_DESC_1"), Text("TutorialScene/Description"));
		Send("TutorialScene", "OnPrevButtonClick"); // no page before the first
		Assert.Equal("1/8", Text(step));
		Send("TutorialScene", "OnNextButtonClick");
		Assert.Equal("2/8", Text(step));
		// Two drags while the touch is held turn only one page. Releasing with OnPress false is
		// what lets the next drag turn a page again.
		Send(slide, "OnDrag", new Vector2(-80, 0)); // a swipe to the left: the next page, once while it is held
		Send(slide, "OnDrag", new Vector2(-80, 0));
		Assert.Equal("3/8", Text(step));
		Send(slide, "OnPress", false);
		Send(slide, "OnDrag", new Vector2(80, 0));
		Assert.Equal("2/8", Text(step));
		// From page 2, six clicks reach 8/8 and the seventh goes past the last page.
		for (int i = 2; i <= 8; i++) Send("TutorialScene", "OnNextButtonClick"); // past the last page: the saved scene
		Assert.True(FramesUntil(() => Application.loadedLevelName == "Lobby" && Sent("load_event"), 3000));
		Reply();

		Click("LobbyPanel/OptionButton");
		Click("UIOption/TutorialButton");
		Assert.True(FramesUntil(() => Application.loadedLevelName == "Tutorial"));
		Frames(2);
		Assert.Equal("1/8", Text(step));
		Escape(); // Escape skips
		Assert.True(FramesUntil(() => Application.loadedLevelName == "Lobby" && State == UIPanelOpenManager.panelOpenState.option, 3000));
		Reply(); // no packet left on its way
	}

	[Fact]
	public void TheAdButtonFollowsAdCountAndOnlyATestWatchedAdIsProcessed()
	{
		Enter();
		Assert.True(Active("AdvertisementManager/AdButton"));
		Click("AdvertisementManager/AdButton"); // the stand-in's ad is skipped: nothing is sent
		Reply();
		Assert.False(Sent("process_ad"));
		try
		{
			Advertisement.SetWatchedForTest(true);
			Click("AdvertisementManager/AdButton");
			Reply();
		}
		finally { Advertisement.SetWatchedForTest(false); }
		Assert.True(Sent("process_ad"));
		Assert.Equal(1, PlayerBaseInformationManager.Instance.adCount);
		Assert.Equal("11", Text("UIPanelOpenManager/Header/AP"));
		Assert.True(Active("AdvertisementManager/AdButton"));

		// at the cap the button goes and a click does nothing
		PlayerBaseInformationManager.Instance.adCount = Constants.COUNT_AD_MAX;
		var ad = UnityEngine.Object.FindObjectOfType<AdvertisementManager>();
		Assert.False(ad.CheckButtonEnable());
		Assert.False(Active("AdvertisementManager/AdButton"));
		ad.AdvertisementClick();
		Assert.Equal(Constants.COUNT_AD_MAX, PlayerBaseInformationManager.Instance.adCount);
	}

	[Fact]
	public void AShopPurchaseIsUnpaidUnlessATestPaysAPackageOnceADayAndThePushIdIsRegistered()
	{
		Enter();
		Assert.True(FramesUntil(() => Sent("regist_id")));
		Assert.Contains(AndroidJavaObject.Log, c => c.EndsWith("currentActivity.requestRegisterApp()"));
		// the cash shop's 30 cash, priced in won, goes to billing, which the stand-in leaves unpaid
		Click("Header/AddCashButton");
		Frames(2);
		Click("CashShopPanel/0");
		Send("UIMessageBoxIconAmount", "onOkButtonClick");
		Reply();
		Assert.True(Sent("request_payload"));
		string buy = AndroidJavaObject.Log.Last(c => c.Contains(".InAppBuyItem_U("));
		// The payload in the billing call must be 32 lowercase hex characters.
		Assert.Matches(@"InAppBuyItem_U\(SHOP_NAME_301, [0-9a-f]{32}\)$", buy);
		Assert.False(Sent("add_cash"));
		Assert.Equal(Localization.Get(LocalizationTag.UI_MESSAGE_BUY_STOP), Box);
		Send("UIMessageBox", "onOkButtonClick");
		// The unpaid purchase leaves the starting 10 cash. A paid one adds 30 for 40, and one
		// package adds 1 for 41.
		Assert.Equal(10, PlayerBaseInformationManager.Instance.cash);
		try
		{
			AndroidJavaObject.SetPaidForTest(true);
			Click("CashShopPanel/0");
			Send("UIMessageBoxIconAmount", "onOkButtonClick");
			Reply();
			Assert.True(Sent("add_cash"));
			Assert.Equal(40, PlayerBaseInformationManager.Instance.cash);
			Assert.Equal(Localization.Get(LocalizationTag.UI_MESSAGE_PURCHASECOMPLETE), Box);
			UnityEngine.Object.FindObjectOfType<UIMessageBox>().onOkButtonClick();

			// the event shop's starter package is sold once a day: the second one is refused, no cash
			Click("Header/HomeButton");
			Click("LobbyPanel/ShopEventButton");
			Frames(2);
			Assert.EndsWith(string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_ONEDAYPURCHASELIMIT), 1), Text("UIPanelOpenManager/EventShopPanel/0/Description"));
			for (int i = 0; i < 2; i++)
			{
				Click("EventShopPanel/0");
				Send("UIMessageBoxIconAmount", "onOkButtonClick");
				Reply();
				// Only the first buy's completion box is dismissed. The second buy's refusal box
				// is left open for the check after the finally block.
				if (i == 0) Send("UIMessageBox", "onOkButtonClick");
			}
		}
		finally { AndroidJavaObject.SetPaidForTest(false); }
		Assert.Equal(Localization.Get(LocalizationTag.SERVER_MESSAGE_20034), Box);
		Assert.Equal(41, PlayerBaseInformationManager.Instance.cash);
	}

	[Fact]
	public void GooglePlayGamesIsSignedOutUntilATestSignsIn()
	{
		Enter();
		var lobby = UnityEngine.Object.FindObjectOfType<LobbyScene>();
		Assert.False(CartonGpgHelper.GetSignInState());
		lobby.OnGooglePlayButtonClick();
		Assert.False(Active("LobbyPanel/GpgMenu"));
		Click("LobbyPanel/OptionButton");
		Click("UIOption/CreditsButton");
		Assert.Empty(PlayGamesPlatform.Instance.Achievements);
		Click("Header/HomeButton");
		try
		{
			PlayGamesPlatform.SetSignedInForTest(true);
			lobby.OnGooglePlayButtonClick();
			Assert.True(CartonGpgHelper.GetSignInState());
			Assert.True(Active("LobbyPanel/GpgMenu"));
			CartonGpgHelper.IncrementingAchievement(GameAchievementType.K, 2, false);
			lobby.OnGpgLeaderBoardButtonClick();
			Click("LobbyPanel/OptionButton");
			Click("UIOption/CreditsButton");
			Assert.Equal(2d, PlayGamesPlatform.Instance.Achievements["K"]);
			Assert.Equal(100d, PlayGamesPlatform.Instance.Achievements["Thanks"]);
		}
		finally { PlayGamesPlatform.SetSignedInForTest(false); PlayGamesPlatform.Instance.Achievements.Clear(); }
	}

	[Fact]
	public void FacebookSendsNothingSignedOutAndATestSignInLinksThenLoadsTheAccount()
	{
		// A fresh Facebook id keeps this run from meeting a link saved earlier on the same server.
		string fb = "fb-" + Guid.NewGuid().ToString("N"), state = "UIPanelOpenManager/UIOption/FacebookButton/State";
		Enter();
		int first = PlayerBaseInformationManager.Instance.USER_ID;
		Click("LobbyPanel/OptionButton");
		Click("UIOption/FacebookButton");
		Reply();
		Assert.False(Sent("save_account"));
		Assert.Equal("Sign in with Facebook", Text(state));
		try
		{
			FB.SetAccountForTest(fb);
			Click("UIOption/FacebookButton");
			Reply();
			Assert.True(Sent("save_account"));
			Assert.Equal(first, PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.facebookLinkedUserId));
			Assert.Equal("Sign out with Facebook", Text(state));
			FB.Logout();

			Enter(); // another account signs in with the same Facebook user: the box offers the linked one
			Click("LobbyPanel/OptionButton");
			Click("UIOption/FacebookButton");
			Reply();
			var box = UnityEngine.Object.FindObjectOfType<UISignFacebookBox>();
			int second = PlayerBaseInformationManager.Instance.USER_ID;
			Assert.True(box.IsShow());
			Assert.Equal(first, box.infos[0].userId);
			box.OkButtonClick(); // nothing chosen yet: stays
			Assert.True(box.IsShow());
			box.SetSelected(0);
			box.OkButtonClick();
			UnityEngine.Object.FindObjectOfType<UIMessageBox>().onOkButtonClick();
			Assert.True(FramesUntil(() => Sent("load_account", second)));
			Assert.True(FramesUntil(() => Application.loadedLevelName == "Start"));
			Assert.Equal(first, PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.userId));
			// The Start scene is given 70 frames before input, as it is before Escape is pressed
			// there.
			Frames(70);
			Send("StartScene", "OnStartGameButtonClick"); // and logs in with it
			Assert.True(FramesUntil(() => Application.loadedLevelName == "Lobby" && Sent("load_event", first), 3000));
			Reply();
			Assert.Equal(first, PlayerBaseInformationManager.Instance.USER_ID);
		}
		finally { FB.Logout(); FB.SetAccountForTest(null); }
	}

	[Fact]
	public void TheCaptureIsWrittenAndHandedToTheShareIntent()
	{
		Enter();
		// Only calls logged after this count belong to this share.
		int before = AndroidJavaObject.Log.Count;
		Click("CapturePanel/ShareButton");
		Frames(5);
		// The newest file is taken because earlier runs may have left other captures in the same
		// folder.
		string png = Directory.GetFiles(Persistent, "*.png").OrderBy(File.GetLastWriteTime).Last();
		byte[] bytes = File.ReadAllBytes(png);
		// These are the first four bytes of the PNG file signature.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, bytes.Take(4));
		List<string> calls = AndroidJavaObject.Log.Skip(before).ToList();
		Assert.Contains("android.net.Uri.parse(file://" + png + ")", calls);
		Assert.Contains(calls, c => c.EndsWith("putExtra(android.content.Intent.EXTRA_STREAM, android.net.Uri.parse())"));
		Assert.Contains(calls, c => c.EndsWith("currentActivity.startActivity(android.content.Intent)"));
	}

	[Fact]
	public void EscapeDoesWhatEachSceneSaysAndPauseSaves()
	{
		PlayerLoop.LoadScene("Start");
		Frames(70);
		Escape();
		Assert.Equal(Localization.Get(LocalizationTag.UI_MESSAGE_GAMEQUIT), Box);
		Escape(); // a second Escape only closes the box
		Assert.Null(Box);
		Assert.Equal("Start", Application.loadedLevelName);

		Enter();
		Click("LobbyPanel/OptionButton");
		Click("UIOption/DoubleTap");
		// Escape is pressed at most five times, so a box that never closes fails the assertion
		// below instead of looping forever.
		for (int i = 0; i < 5 && State != UIPanelOpenManager.panelOpenState.lobby; i++) Escape(); // boxes, then back
		Assert.Equal(UIPanelOpenManager.panelOpenState.lobby, State);
		Escape();
		Assert.Equal(Localization.Get(LocalizationTag.UI_MESSAGE_GAMEQUIT), Box);
		Escape();
		Assert.Null(Box);

		PlayerLoop.Broadcast("OnApplicationPause", true);
		PlayerLoop.Broadcast("OnApplicationPause", false); // resuming saves nothing more
		Click("LobbyPanel/OptionButton");
		// This second click comes after the pause's save, so the assertion below shows whether the
		// resume wrote anything.
		Click("UIOption/DoubleTap");
		PlayerLoop.Broadcast("OnApplicationPause", false);
		// A fresh manager reads what was stored, as a restart would, not the live instance's
		// values.
		var restarted = new PlayerStatusManager();
		restarted.initialize();
		restarted.LoadData();
		Assert.True(restarted.getValue<bool>(PlayerStatusManager.PlayerStatus.optionUseSuperBurstByDoubleTapUI));
	}

	[Fact]
	public void LevelUpShowsTheBoxAndRefillsAp()
	{
		Enter();
		PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
		ExpContainer.Instance.ResetCheckEnvironment(); // the level the account came in with (1) is no level-up
		UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.exp);
		// AP is set below COUNT_AP_MAX so that the level-up refill can be seen.
		info.AP = 4;
		info.exp = 60; // no level crossed: no box
		UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.ap);
		UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.exp);
		Assert.Equal("4", Text("UIPanelOpenManager/Header/AP"));
		Assert.False(Active("UIUserLevelUpBox/Panel"));
		// An exp of 60 stayed on level 1, while 150 reaches level 2.
		info.exp = 150;
		UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.exp);
		Assert.Equal("2", Text("UIPanelOpenManager/Header/Level"));
		Assert.Equal("2", Text("UIPanelOpenManager/UIUserLevelUpBox/Panel/Level"));
		Assert.Equal(Constants.COUNT_AP_MAX, info.AP);
		Assert.Equal("10", Text("UIPanelOpenManager/Header/AP"));
		for (int i = 0; i < 5 && Active("UIUserLevelUpBox/Panel"); i++) Escape(); // Escape closes the boxes, this one too
		Assert.False(Active("UIUserLevelUpBox/Panel"));
		Assert.Equal(UIPanelOpenManager.panelOpenState.lobby, State);
		ExpContainer.Instance.ResetCheckEnvironment(); // as a new start would: the next account's level is its own
	}
}
