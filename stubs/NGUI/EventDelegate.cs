// Stand-in for NGUI's EventDelegate and BetterList<T>: a callback or target.method (called by reflection); a plain list.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public void Execute()
	{
		if (mCallback != null) { mCallback(); return; }
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		MethodInfo m = null;
		for (System.Type t = target.GetType(); m == null && t != null; t = t.BaseType)
			m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
		if (m == null) Debug.LogError("EventDelegate: no method " + target.GetType().Name + "." + methodName + "()");
		else m.Invoke(target, null);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}

	/// <summary>
	/// In this stub the callback is appended even if it is already listed; NGUI's Add returns the
	/// existing entry instead.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}
}

public class BetterList<T>
{
	readonly List<T> mList = new List<T>();

	public int size { get { return mList.Count; } }
	public T this[int i] { get { return mList[i]; } set { mList[i] = value; } }
	public void Add(T item) { mList.Add(item); }
	public void Sort(System.Comparison<T> comparer) { mList.Sort(comparer); }
}
