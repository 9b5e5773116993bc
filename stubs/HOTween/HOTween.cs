// Stand-in for HOTween's HOTween, TweenParms, TweenDelegate, TweenEvent and enums: HOTween.To tweens the named properties of its target (colors) over frames, with HOTween's default ease (EaseOutQuad), then calls OnComplete.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { Linear }
	public enum LoopType { Restart, Yoyo, Incremental, YoyoInverse }
	public enum PathType { Linear, Curved }

	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	// what a callback with parameters receives
	public class TweenEvent
	{
		public object[] parms { get; internal set; }
	}

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string p_propName, object p_endVal)
		{
			props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			return this;
		}
	}

	public class HOTween : MonoBehaviour
	{
		class Tween
		{
			public object target;
			public TweenParms parms;
			public float duration, elapsed;
			public Color[] from;
		}

		static readonly List<Tween> tweens = new List<Tween>();
		static HOTween runner;

		public static void To(object p_target, float p_duration, TweenParms p_parms)
		{
			if (runner == null)
			{
				GameObject go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<HOTween>();
			}
			tweens.Add(new Tween { target = p_target, duration = p_duration, parms = p_parms });
		}

		void Update()
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (t.target is UnityEngine.Object o && o == null)
				{
					tweens.Remove(t);
					continue;
				}
				List<KeyValuePair<string, object>> props = t.parms.props;
				if (t.from == null)
				{
					t.from = new Color[props.Count];
					// In this stub every property is read and written as a Color, so any other
					// type fails the cast. HOTween itself also tweens numbers, vectors and other
					// types.
					for (int i = 0; i < props.Count; i++) t.from[i] = (Color)Member(t.target, props[i].Key, null);
				}
				t.elapsed += Time.deltaTime;
				float f = t.duration > 0 ? Mathf.Clamp01(t.elapsed / t.duration) : 1;
				float e = -f * (f - 2);
				for (int i = 0; i < props.Count; i++)
				{
					Color to = (Color)props[i].Value;
					Member(t.target, props[i].Key, t.from[i] + (to - t.from[i]) * e);
				}
				if (f < 1) continue;
				tweens.Remove(t);
				if (t.parms.onComplete != null) t.parms.onComplete();
			}
		}

		// reads (value null) or writes the target's property or field by name
		static object Member(object target, string name, object value)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
			PropertyInfo p = target.GetType().GetProperty(name, flags);
			FieldInfo f = p == null ? target.GetType().GetField(name, flags) : null;
			if (value == null) return p != null ? p.GetValue(target) : f.GetValue(target);
			if (p != null) p.SetValue(target, value);
			else f.SetValue(target, value);
			return value;
		}
	}
}
