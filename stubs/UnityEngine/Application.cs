// Stand-in for Unity's Application: data paths (settings), Android platform, scene loading through the Player's scene table, Quit.
using System;
using System.IO;

namespace UnityEngine
{
	public enum ThreadPriority { BelowNormal, High }
	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23 }

	public static class Application
	{
		// UNITY_DATA_PATH, else the repo's src/ folder (the one holding Game.csproj), found upwards from the current
		// directory or this source file's.
		public static string dataPath { get; } = Environment.GetEnvironmentVariable("UNITY_DATA_PATH")
			?? FindSrc(Directory.GetCurrentDirectory()) ?? FindSrc(SourceFile());

		// UNITY_PERSISTENT_DATA_PATH, else ~/.carton-player.
		public static string persistentDataPath { get; } = Directory.CreateDirectory(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".carton-player")).FullName;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }

		// The machine's language (its culture), as the device's.
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ko": return SystemLanguage.Korean;
					case "ja": return SystemLanguage.Japanese;
					case "zh": return SystemLanguage.Chinese;
					default: return SystemLanguage.English;
				}
			}
		}
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
		public static string loadedLevelName { get; internal set; } = "";

		static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

		static string FindSrc(string dir)
		{
			for (; dir != null; dir = Path.GetDirectoryName(dir))
				if (File.Exists(Path.Combine(dir, "src", "Game.csproj"))) return Path.Combine(dir, "src");
			return null;
		}

		public static void LoadLevel(string name) { PlayerLoop.pendingScene = name; PlayerLoop.pendingLoad = null; }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			PlayerLoop.pendingScene = name;
			return PlayerLoop.pendingLoad = new AsyncOperation { allowSceneActivation = true };
		}

		public static void Quit() { PlayerLoop.quit = true; }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}
}
