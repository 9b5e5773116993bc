// Stand-in for the Facebook SDK's FB, FBResult and its delegates: no Facebook here, so nobody is logged in unless a test's own call gives Login an account.
using Facebook;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	static string testAccount;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = "";
	public static string AccessToken { get; private set; } = "";

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		IsInitialized = true;
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		if (testAccount != null)
		{
			IsLoggedIn = true;
			UserId = testAccount;
			AccessToken = "token-" + testAccount;
		}
		if (callback != null)
			callback(IsLoggedIn ? new FBResult("{\"user_id\":\"" + UserId + "\"}") : new FBResult("", "not logged in"));
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = "";
		AccessToken = "";
	}

	// Test-only: from now on Login logs in as this Facebook user (null: Login fails again).
	public static void SetAccountForTest(string userId)
	{
		testAccount = userId;
	}
}
