// The start: the Unity player's part (scene table, frame loop, typed commands on standard input, one a line).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine;

static class Program
{
	static void Main()
	{
		// The scene table: a scene is the file Scenes/<name>.prefab when there is one, else its root objects, each a
		// GameObject with the game's component of that name.
		Assembly.Load("Game"); // for the scene files' component types
		Scene("CARTONScene");
		Scene("Start");
		Scene("Lobby");
		Scene("LoadPage");
		Scene("InGame");
		Scene("Tutorial");
		PlayerLoop.LoadScene("CARTONScene");
		Run(60);
		string line;
		while (!PlayerLoop.quit && (line = Console.ReadLine()) != null)
		{
			try { Command(line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries)); }
			catch (Exception e) { Console.WriteLine("? " + line + ": " + e.Message); }
			Run(60);
		}
		PlayerLoop.Broadcast("OnApplicationQuit");
	}

	static void Scene(string name, params string[] roots)
	{
		string file = Path.Combine(Path.GetDirectoryName(SourceFile()), "Scenes", name + ".prefab");
		if (File.Exists(file)) PlayerLoop.Scenes[name] = () => Load(name, file);
		else PlayerLoop.Scenes[name] = () => { foreach (string r in roots) Root(r); };
	}

	// A live copy of the scene file's objects: the children of its root are the scene's root objects.
	static readonly Dictionary<string, GameObject> scenes = new Dictionary<string, GameObject>();
	static void Load(string name, string file)
	{
		if (!scenes.TryGetValue(name, out GameObject asset)) scenes[name] = asset = Prefab.Build(name, File.ReadAllText(file));
		Transform copy = ((GameObject)UnityEngine.Object.Instantiate(asset)).transform;
		while (copy.childCount > 0) copy.GetChild(0).parent = null;
		UnityEngine.Object.DestroyImmediate(copy.gameObject);
	}

	static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

	static GameObject Root(string typeName)
	{
		Type type = Type.GetType(typeName + ", Game");
		if (type == null) { Console.WriteLine(typeName + " is not in the build"); return null; }
		var go = new GameObject(typeName);
		go.AddComponent(type);
		return go;
	}

	// Runs frames; those during a download don't count and run at 60 a second of real time (for 20 s at most).
	static void Run(int frames)
	{
		var clock = Stopwatch.StartNew();
		for (int i = 0; i < frames && !PlayerLoop.quit;)
		{
			bool download = PlayerLoop.waiting && clock.ElapsedMilliseconds < 20000;
			PlayerLoop.Frame();
			if (download) System.Threading.Thread.Sleep(16); else i++;
		}
	}

	static void Command(string[] a)
	{
		if (a.Length == 0) return;
		switch (a[0])
		{
			case "send": // a button's EventDelegate: public methods only; OnPress and OnDrag are NGUI's drag messages
				GameObject target = Find(a[1]);
				if (a[2] != "OnPress" && a[2] != "OnDrag" && !target.components.Exists(c => c is MonoBehaviour && Array.Exists(PlayerLoop.Methods(c.GetType(), a[2]), m => m.IsPublic)))
					throw new Exception("no public method " + a[2] + " on " + a[1]);
				target.SendMessage(a[2], a.Length > 3 ? a[3] : null);
				break;
			case "click": Find(a[1]).SendMessage("OnClick"); break;
			case "doubleclick": Find(a[1]).SendMessage("OnDoubleClick"); break;
			case "type":
				Component input = Find(a[1]).GetComponent(Stand("UIInput"));
				Set(input, "value", a.Length > 3 ? a[2] + " " + a[3] : a.Length > 2 ? a[2] : "");
				break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1])); break;
			case "touch": Input.Touch(F(a[1]), F(a[2])); break;
			case "drag":
				string[] b = a[3].Split(' ');
				Input.Drag(F(a[1]), F(a[2]), F(b[0]), F(b[1]));
				break;
			case "wait": Run((int)(F(a[1]) * 60f)); break;
			case "show":
				foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
					if (go.transform.parent == null) Show(go.transform, "");
				break;
			case "scene": Console.WriteLine(Application.loadedLevelName); break;
			case "pause": // as on a phone, the preferences are written when the application goes to the background
				PlayerLoop.Broadcast("OnApplicationPause", true);
				PlayerPrefs.Save();
				break;
			case "resume": PlayerLoop.Broadcast("OnApplicationPause", false); break;
			case "quit": Application.Quit(); break;
			default: Console.WriteLine("? " + a[0]); break;
		}
	}

	static void Show(Transform t, string indent)
	{
		if (!t.gameObject.activeInHierarchy) return;
		Component label = t.GetComponent(Stand("UILabel"));
		Console.WriteLine(indent + t.name + (label != null && ((Behaviour)label).enabled ? ": " + Get(label, "text") : ""));
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent + "  ");
	}

	static GameObject Find(string name) { return GameObject.Find(name) ?? throw new Exception("no active object named " + name); }
	static Type Stand(string name) { return typeof(PlayerLoop).Assembly.GetType(name) ?? typeof(Program); }
	static float F(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	static object Get(object o, string member)
	{
		Type t = o.GetType();
		PropertyInfo p = t.GetProperty(member);
		return p != null ? p.GetValue(o) : t.GetField(member).GetValue(o);
	}

	static void Set(object o, string member, object value)
	{
		Type t = o.GetType();
		PropertyInfo p = t.GetProperty(member);
		if (p != null) p.SetValue(o, value); else t.GetField(member).SetValue(o, value);
	}
}
