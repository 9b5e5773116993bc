// The tests' ground: one test at a time (the engine stand-in and the game keep statics), one persistent-data folder for
// the run, emptied when it starts, beside the test build (Application reads UNITY_PERSISTENT_DATA_PATH once), emptied
// PlayerPrefs and player state before each test, scenes built by the test, frames, and the log (Debug output) of the test;
// the server stand-in as a process, the Player's scene files, a new account's log-in, replies and the server's state.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	public static readonly string Persistent = Path.Combine(AppContext.BaseDirectory, "persistent");

	/// <summary>
	/// This runs when the test assembly loads, before any test touches Application. Application
	/// reads the variable only once, so it must be set here.
	/// </summary>
	[ModuleInitializer]
	internal static void PointPersistentData()
	{
		if (Directory.Exists(Persistent)) Directory.Delete(Persistent, true);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Persistent);
	}

	// The server stand-in: its build output beside this one (OBJ_ROOT/GameServer or stubs/GameServer), its output kept.
	public class Server : IDisposable
	{
		public readonly int port;
		public readonly StringBuilder output = new StringBuilder();
		Process process;

		public Server()
		{
			// Port 0 lets the OS choose a free loopback port. The probe stops so that the server
			// can bind that port. Start after Stop reuses it.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Start();
		}

		public string Url { get { return "http://127.0.0.1:" + port + "/"; } }
		public string Output { get { lock (output) return output.ToString(); } }

		public void Start()
		{
			// Example: <root>/tests/bin/Debug/<tfm>/ gives
			// <root>/GameServer/bin/Debug/<tfm>/GameServer.dll. The trailing '/' is trimmed so
			// that bin.Name is <tfm>, not empty.
			var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')); // <root>/<project>/bin/<configuration>/<tfm>
			string root = bin.Parent.Parent.Parent.Parent.FullName, tail = Path.Combine("bin", bin.Parent.Name, bin.Name, "GameServer.dll");
			string dll = Path.Combine(root, "GameServer", tail);
			if (!File.Exists(dll)) dll = Path.Combine(root, "stubs", "GameServer", tail);
			var listening = new ManualResetEventSlim();
			process = new Process { StartInfo = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false } };
			foreach (string a in new[] { dll, port.ToString(), Application.dataPath }) process.StartInfo.ArgumentList.Add(a);
			process.OutputDataReceived += (s, e) =>
			{
				lock (output) output.AppendLine(e.Data);
				// e.Data is null when the stream ends. Start waits up to 30 s for a line
				// containing "listening".
				if (e.Data != null && e.Data.Contains("listening")) listening.Set();
			};
			process.Start();
			process.BeginOutputReadLine();
			Assert.True(listening.Wait(30000), "no server: " + dll + "\n" + output);
		}

		public void Stop()
		{
			// Kill(true) ends the whole process tree started by dotnet; WaitForExit blocks until
			// it is gone.
			process.Kill(true);
			process.WaitForExit();
		}

		public void Dispose() { Stop(); }
	}

	protected readonly StringWriter log = new StringWriter();
	protected Server server;
	protected static int names;

	protected GameTest()
	{
		// Each reset goes by the private static field "instance"; if that field is renamed,
		// GetField gives null and every test fails here.
		PlayerPrefs.DeleteAll();
		// a new PlayerStatusManager and ExpContainer, as at a start of the game (boosters bought, continues used, the
		// level last seen ... are not left by an earlier test)
		typeof(PlayerStatusManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(ExpContainer).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		PlayerBaseInformationManager.Instance.reset();
		UILoading.Hide();
		// From here on, console output goes to this test's log; the empty Start scene is the
		// ground each test begins on.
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
			// Sleeping while a request is pending gives real downloads and server replies time
			// within the frame budget.
			if (PlayerLoop.waiting) Thread.Sleep(5);
			PlayerLoop.Frame();
		}
		// done() is asked once more so that a condition met by the last frame still counts.
		return done();
	}

	protected static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go.AddComponent<T>();
	}

	// the game's server and CDN at the server stand-in, a fresh install, and these scenes from the Player's scene files
	// (the others load empty)
	protected void Connect(Server server, params string[] files)
	{
		this.server = server;
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Environment.SetEnvironmentVariable("UNITY_URL_MAP", "https://bundles.example/=" + server.Url + "cdn/");
		PlayerStatusManager.Instance.deleteAllData();
		foreach (string name in new[] { "CARTONScene", "Start", "Lobby", "LoadPage", "InGame", "Tutorial" })
			PlayerLoop.Scenes[name] = Array.IndexOf(files, name) >= 0 ? () => Load(name) : () => { };
	}

	// as the Player does: a live copy of the scene file's objects, the children of its root being the scene's root objects
	static readonly Dictionary<string, GameObject> scenes = new Dictionary<string, GameObject>();
	/// <summary>
	/// The path comes from this source file's location at compile time. Each scene file is parsed
	/// once per run and then only copied.
	/// </summary>
	static void Load(string name, [CallerFilePath] string here = "")
	{
		if (!scenes.TryGetValue(name, out GameObject asset))
			scenes[name] = asset = Prefab.Build(name, File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), "..", "stubs", "Player", "Scenes", name + ".prefab")));
		Transform copy = ((GameObject)UnityEngine.Object.Instantiate(asset)).transform;
		while (copy.childCount > 0) copy.GetChild(0).parent = null;
		UnityEngine.Object.DestroyImmediate(copy.gameObject);
	}

	// a new account logs in: to the Tutorial on its first run (tutorial), else to the Lobby once its load_event is answered
	protected LobbyScene Enter(bool tutorial = false)
	{
		PlayerStatusManager.Instance.deleteAllData();
		PlayerBaseInformationManager.Instance.reset();
		PlayerLoop.LoadScene("Start");
		Frames(70);
		GameObject start = GameObject.Find("StartScene");
		start.SendMessage("OnStartGameButtonClick");
		// names is static, so accounts are U1, U2 ... across the whole run, never reused.
		GameObject.Find("UserName").GetComponent<UIInput>().value = "U" + ++names;
		// This is set before the name is sent, so that the log-in sees it.
		if (!tutorial) PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.firstTutorialScene, false);
		start.SendMessage("OnUserNameSendButtonClick");
		if (tutorial) Assert.True(FramesUntil(() => Application.loadedLevelName == "Tutorial", 3000), log.ToString());
		else Assert.True(FramesUntil(() => Application.loadedLevelName == "Lobby" && Sent("load_event"), 3000), log.ToString());
		Reply();
		return UnityEngine.Object.FindObjectOfType<LobbyScene>();
	}

	protected static int UserId { get { return PlayerBaseInformationManager.Instance.USER_ID; } }

	// the network replies have come (the loading cover is off, no request is on its way) after what came before
	protected static void Reply() { Frames(2); Assert.True(FramesUntil(() => !UILoading.IsShow() && !PlayerLoop.waiting, 3000)); Frames(2); }

	// the server has had that packet from the user (by default the one logged in)
	protected bool Sent(string packet, int user = 0) { return server.Output.Contains(packet + " user " + (user > 0 ? user : UserId) + " "); }

	// a packet straight to the server (of the user logged in, or another), for its state
	protected JsonElement Post(string packet, string data = "{}", int user = 0)
	{
		// data must already be JSON, and packet goes in unescaped. Example: Post("x") for user 5
		// sends {"packet":"x","user_id":5,"data":{}}.
		string body = "{\"packet\":\"" + packet + "\",\"user_id\":" + (user > 0 ? user : UserId) + ",\"data\":" + data + "}";
		var reply = new HttpClient().PostAsync(server.Url + "game", new StringContent(body, Encoding.UTF8, "application/json")).Result;
		return JsonDocument.Parse(reply.Content.ReadAsStringAsync().Result).RootElement;
	}

	protected static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
}
