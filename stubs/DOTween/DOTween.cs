// Stand-in for DOTween's DOTween class and its [DOTween] runner: the live tweens, advanced every frame by Time.deltaTime; kill, pause, play by target.
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Ignore }
	public enum RotateMode { Fast }
	public enum AxisConstraint { None }

	public interface IDOTweenInit
	{
		IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent runner;

		public static IDOTweenInit Init()
		{
			if (runner == null)
			{
				GameObject go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<DOTweenComponent>();
			}
			return runner;
		}

		internal static T Add<T>(T t, object target, float duration) where T : Tween
		{
			Init();
			t.target = target;
			t.duration = duration;
			tweens.Add(t);
			return t;
		}

		internal static void Update(float dt)
		{
			foreach (Tween t in tweens.ToArray())
			{
				// like DOTween's safe mode: a tween whose target was destroyed is killed
				if (t.target is Object o && o == null) t.active = false;
				if (t.active) t.Update(dt);
			}
			tweens.RemoveAll(t => !t.active);
		}

		// kills the tweens whose target was destroyed
		public static int Validate()
		{
			return tweens.RemoveAll(t => t.target is Object o && o == null);
		}

		public static int PauseAll() { return Pause(null); }

		public static int KillAll()
		{
			int n = tweens.Count;
			foreach (Tween t in tweens) t.active = false;
			tweens.Clear();
			return n;
		}

		// this stand-in keeps no pool of spent tweens: nothing to clear
		public static void ClearCachedTweens() { }

		public static bool IsTweening(object target)
		{
			return tweens.Exists(t => t.active && t.isPlaying && t.target == target);
		}

		public static int Kill(object target)
		{
			List<Tween> list = TweensByTarget(target, false);
			if (list == null) return 0;
			foreach (Tween t in list) t.active = false;
			return list.Count;
		}

		public static int Pause(object target) { return SetPlaying(target, false); }
		public static int Play(object target) { return SetPlaying(target, true); }

		// target null: all tweens
		static int SetPlaying(object target, bool playing)
		{
			int n = 0;
			foreach (Tween t in tweens)
			{
				if (!t.active || (target != null && t.target != target) || t.isPlaying == playing) continue;
				t.isPlaying = playing;
				n++;
			}
			return n;
		}

		// null when the target has no active tween, like DOTween
		public static List<Tween> TweensByTarget(object target, bool playingOnly)
		{
			List<Tween> list = tweens.FindAll(t => t.active && t.target == target && (t.isPlaying || !playingOnly));
			return list.Count == 0 ? null : list;
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return ShortcutExtensions.ColorTween(null, getter, setter, endValue, duration);
		}
	}
}

namespace DG.Tweening.Core
{
	internal class DOTweenComponent : MonoBehaviour, IDOTweenInit
	{
		void Update() { DOTween.Update(Time.deltaTime); }

		// capacity of DOTween's tween pools; this stand-in pools nothing
		public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity) { return this; }
	}
}

// R_BackgroundManager imports these two namespaces and uses none of their types: empty so that the usings resolve
namespace DG.Tweening.Core.Enums { static class NamespaceMarker { } }
namespace DG.Tweening.Core.Surrogates { static class NamespaceMarker { } }
