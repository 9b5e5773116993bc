// The tests' ground: one test at a time (the engine stand-in and the game keep statics), one persistent-data folder for
// the run, emptied when it starts, beside the test build (Application reads UNITY_PERSISTENT_DATA_PATH once), emptied
// PlayerPrefs and player state before each test, scenes built by the test, frames, and the log (Debug output) of the test.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	public static readonly string Persistent = Path.Combine(AppContext.BaseDirectory, "persistent");

	[ModuleInitializer]
	internal static void PointPersistentData()
	{
		if (Directory.Exists(Persistent)) Directory.Delete(Persistent, true);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Persistent);
	}

	protected readonly StringWriter log = new StringWriter();

	protected GameTest()
	{
		PlayerPrefs.DeleteAll();
		// a new PlayerStatusManager and ExpContainer, as at a start of the game (boosters bought, continues used, the
		// level last seen ... are not left by an earlier test)
		typeof(PlayerStatusManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(ExpContainer).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		PlayerBaseInformationManager.Instance.reset();
		UILoading.Hide();
		Console.SetOut(log);
		Scene("Start", () => { });
	}

	// Builds the scene through the Player's table (Awake runs once it is built; Start on the next frame).
	protected static void Scene(string name, Action build)
	{
		PlayerLoop.Scenes[name] = build;
		PlayerLoop.LoadScene(name);
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++) PlayerLoop.Frame();
	}

	// Frames until done() (at most max); while a download is going on, real time passes too.
	protected static bool FramesUntil(Func<bool> done, int max = 600)
	{
		for (int i = 0; i < max && !done(); i++)
		{
			if (PlayerLoop.waiting) Thread.Sleep(5);
			PlayerLoop.Frame();
		}
		return done();
	}

	protected static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go.AddComponent<T>();
	}
}
