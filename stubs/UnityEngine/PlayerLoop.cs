// The Unity player's part, called by stubs/Player: the frame loop, life-cycle messages by reflection, coroutines, Invoke, Destroy, scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		// The scene table: a scene's name and what builds its root objects (their Awake runs once it is all built).
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static bool quit { get; internal set; }

		/// <summary>
		/// Every frame is exactly 1/60 s of game time here, and the fixed step is the same; Unity's
		/// frames last as long as they take and its default fixed timestep is 0.02 s.
		/// </summary>
		internal const float step = 1f / 60f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
		internal static readonly List<Object> destroyQueue = new List<Object>(); // destroyed at the end of the frame
		internal static string pendingScene;
		internal static AsyncOperation pendingLoad;
		internal static int loading;
		static readonly List<Task> background = new List<Task>();
		static float fixedTime;
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		// Background work (WWW's requests) that frames alone don't finish: the Player lets real time pass while some is going on.
		internal static void Track(Task work) { background.Add(work); }
		public static bool waiting { get { background.RemoveAll(t => t.IsCompleted); return background.Count > 0; } }

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.transform.root.gameObject.isAsset).ToArray(); }

		public static void LoadScene(string name) { Application.LoadLevel(name); EndOfFrame(); }

		public static void Frame()
		{
			// Counted in whole steps here, not read from the wall clock as Unity's
			// realtimeSinceStartup is.
			Time.realtimeSinceStartup += step;
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			StartPending();
			while (fixedTime + step <= Time.time)
			{
				fixedTime += step;
				float dt = Time.deltaTime;
				Time.deltaTime = step;
				Message("FixedUpdate");
				Physics2D.Step();
				Resume(c => c.waitFor is WaitForFixedUpdate);
				Time.deltaTime = dt;
			}
			StartPending();
			Message("Update");
			Resume(c => c.waitFor == null || c.waitFor is Coroutine w && w.done || c.waitFor is WaitForSeconds && Time.time >= c.resumeAt
				|| (c.waitFor is AsyncOperation || !(c.waitFor is YieldInstruction)) && IsDone(c.waitFor));
			foreach (var call in invokes.Where(i => Time.time >= i.Item3).ToArray())
			{
				invokes.Remove(call);
				if (call.Item1) Send(call.Item1, call.Item2, null);
			}
			Message("LateUpdate");
			Resume(c => c.waitFor is WaitForEndOfFrame);
			EndOfFrame();
			Input.NextFrame();
		}

		// Sent to every live behaviour, e.g. OnApplicationPause(true), OnApplicationFocus(false), OnApplicationQuit.
		public static void Broadcast(string methodName, object value = null)
		{
			foreach (GameObject go in SceneObjects())
				if (go.live) foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) Send(b, methodName, value);
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			return SceneObjects().Where(g => g.live).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
		}

		static void StartPending()
		{
			foreach (MonoBehaviour b in Running())
				if (!b.started && b.onEnabled) { b.started = true; Send(b, "Start", null); }
		}

		static void Message(string name)
		{
			foreach (MonoBehaviour b in Running())
				if (b.started && b.enabled && b && b.gameObject.live) Send(b, name, null);
		}

		static void EndOfFrame()
		{
			foreach (Object d in destroyQueue.ToArray())
			{
				destroyQueue.Remove(d);
				DestroyNow(d);
			}
			coroutines.RemoveAll(c => c.done);
			if (pendingScene == null || pendingLoad != null && !pendingLoad.allowSceneActivation)
			{
				// Progress is set straight to 0.9 here, whereas Unity's rises step by step while
				// the scene loads.
				if (pendingLoad != null) pendingLoad.progress = 0.9f;
				return;
			}
			string name = pendingScene;
			AsyncOperation op = pendingLoad;
			pendingScene = null;
			pendingLoad = null;
			foreach (GameObject go in SceneObjects()) if (go.transform.parent == null && !go.keep) DestroyNow(go);
			Application.loadedLevelName = name;
			var before = new HashSet<GameObject>(objects);
			loading++;
			// The whole scene is built inside this one call, so a load finishes in the frame it is
			// let through, whereas Unity's asynchronous loading spreads over several frames.
			try { if (Scenes.TryGetValue(name, out Action build)) build(); else Debug.LogError("Scene not in the Player's table: " + name); }
			catch (Exception e) { Log(e); }
			loading--;
			foreach (GameObject go in objects.Where(g => !before.Contains(g) && g.transform.parent == null).ToArray()) if (go.live) Activate(go);
			if (op != null) { op.progress = 1f; op.isDone = true; }
			Broadcast("OnLevelWasLoaded", Scenes.Keys.ToList().IndexOf(name));
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) if (go.live) Wake(c);
			foreach (Transform child in go.transform.children.ToArray()) if (child.gameObject.live) Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour b && b.onEnabled) Sleep(b);
			foreach (Coroutine c in coroutines) if (c.owner.gameObject == go) c.done = true;
			foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
		}

		// Awake once, then OnEnable when enabled.
		internal static void Wake(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || b.destroyed) return;
			if (!b.awoken) { b.awoken = true; Send(b, "Awake", null); }
			if (b.enabled && !b.onEnabled && b.gameObject.live) { b.onEnabled = true; Send(b, "OnEnable", null); }
		}

		internal static void Sleep(MonoBehaviour b) { b.onEnabled = false; Send(b, "OnDisable", null); }

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyNow(c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.onEnabled) Sleep(b);
					if (b.awoken) Send(b, "OnDestroy", null);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				foreach (Coroutine r in coroutines) if (r.owner == c) r.done = true;
			}
			else obj.destroyed = true;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && ready(c)) Step(c);
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e) { c.done = true; Log(e); return; }
			object y = c.routine.Current;
			if (y is IEnumerator nested) y = Start(c.owner, nested, null);
			c.waitFor = y == null || y is YieldInstruction || y.GetType().GetProperty("isDone") != null ? y : null; // else: next frame
			if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
		}

		static bool IsDone(object o) { return (bool)o.GetType().GetProperty("isDone").GetValue(o); }

		// Calls target's method (any access, base classes too) with no argument or with value (a string is converted to the
		// parameter's type, for the Player's commands); an overload taking value is preferred when there is one.
		internal static object Call(object target, string name, object value)
		{
			MethodInfo m = Methods(target.GetType(), name).OrderBy(i => i.GetParameters().Length == (value == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object arg = ps.Length == 0 ? null : value is string s && ps[0].ParameterType != typeof(string) && ps[0].ParameterType != typeof(object)
				? Prefab.Value(ps[0].ParameterType, s, null) : value;
			return m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
		}

		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(i => i.Name == name && i.GetParameters().Length <= 1));
				methods[(type, name)] = found = list.ToArray();
			}
			return found;
		}

		// A message as Unity sends it: exceptions are logged and the loop goes on.
		internal static void Send(MonoBehaviour target, string name, object value)
		{
			try
			{
				if (Call(target, name, value) is IEnumerator routine) Start(target, routine, null);
			}
			catch (Exception e) { Log(e); }
		}

		static void Log(Exception e) { Debug.LogError(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
	}
}
