using System;
using GooglePlayGames;

/// <summary>
/// Google Play Games: sign-in, achievements, leaderboards. An achievement's id is its GameAchievementType name,
/// the leaderboard's id the difficulty of the stage last played ("total" before any).
/// </summary>
public static class CartonGpgHelper
{
	const string LEADERBOARD_TOTAL = "total";

	static StageLevelInfo stageLevelInfo;

	public static void SignIn(bool silent)
	{
		if (GetSignInState())
		{
			return;
		}
		PlayGamesPlatform.Instance.Authenticate(null, silent);
	}

	public static bool GetSignInState()
	{
		return PlayGamesPlatform.Instance.localUser.authenticated;
	}

	// now if signed in; else, if signIn, once a sign-in succeeds
	static void doSignedIn(bool signIn, Action action)
	{
		if (GetSignInState())
		{
			action();
		}
		else if (signIn)
		{
			PlayGamesPlatform.Instance.Authenticate(success => { if (success) action(); }, false);
		}
	}

	public static void ReportProgress(GameAchievementType type, float progress, bool signIn)
	{
		doSignedIn(signIn, () => PlayGamesPlatform.Instance.ReportProgress(type.ToString(), progress, null));
	}

	public static void IncrementingAchievement(GameAchievementType type, int steps, bool signIn)
	{
		doSignedIn(signIn, () => PlayGamesPlatform.Instance.IncrementAchievement(type.ToString(), steps, null));
	}

	public static void SetStageLevelInfo()
	{
		stageLevelInfo = SceneManager.getStageLevelInfo();
	}

	public static void ShowAchievementsUI()
	{
		doSignedIn(false, () => PlayGamesPlatform.Instance.ShowAchievementsUI());
	}

	public static void ShowLeaderboardUI()
	{
		string leaderboardId = stageLevelInfo != null ? stageLevelInfo._difficulty.ToString() : LEADERBOARD_TOTAL;
		doSignedIn(false, () => PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId));
	}
}
