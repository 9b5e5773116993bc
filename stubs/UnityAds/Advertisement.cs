// Stand-in for Unity Ads' Advertisement, ShowOptions and ShowResult: an ad is shown but never watched to the end unless a test's own call says so.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool initialized, watchedForTest;

		public static bool isSupported { get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; } }

		public static void Initialize(string appId, bool testMode = false)
		{
			initialized = true;
		}

		public static bool IsReady(string zoneId = null)
		{
			return initialized;
		}

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			ShowResult result = !initialized ? ShowResult.Failed : watchedForTest ? ShowResult.Finished : ShowResult.Skipped;
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}

		// Test-only: whether the next ads shown are watched to the end.
		public static void SetWatchedForTest(bool watched)
		{
			watchedForTest = watched;
		}
	}
}
