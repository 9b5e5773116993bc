// Stand-in for Google Play Games' PlayGamesPlatform and PlayGamesClientConfiguration (and Unity's ILocalUser): not signed in unless a test's own call lets the player sign in.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;
		static bool signedInForTest;
		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		// Achievement id -> progress (percent, or steps for incremental ones).
		public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

		/// <summary>
		/// The configuration is ignored here; the plugin builds its client from it.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration config) { instance = new PlayGamesPlatform(); }

		/// <summary>
		/// Social.Active is not set here, unlike the plugin's Activate.
		/// </summary>
		public static PlayGamesPlatform Activate() { return Instance; }

		public ILocalUser localUser { get { return user; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated) Achievements[achievementID] = Math.Max(progress, Achievements.GetValueOrDefault(achievementID));
			if (callback != null) callback(user.authenticated);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			if (user.authenticated) Achievements[achievementID] = Achievements.GetValueOrDefault(achievementID) + steps;
			if (callback != null) callback(user.authenticated);
		}

		// Nothing is drawn: the UIs only open for a signed-in player, and close at once.
		public void ShowAchievementsUI() { }
		public void ShowLeaderboardUI(string leaderboardId) { }

		// Signs in only the player a test signed in; silent or not, the answer is the same.
		public void Authenticate(Action<bool> callback, bool silent)
		{
			user.authenticated = signedInForTest;
			if (callback != null) callback(user.authenticated);
		}

		// Test-only: whether the player can sign in (true) or is signed out (false).
		public static void SetSignedInForTest(bool signedIn)
		{
			signedInForTest = signedIn;
			Instance.user.authenticated &= signedIn;
		}

		class PlayGamesLocalUser : ILocalUser
		{
			public bool authenticated { get; internal set; }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
	}
}
