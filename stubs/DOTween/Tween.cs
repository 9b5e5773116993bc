// Stand-in for DOTween's Tween, Tweener, TweenerCore, TweenParams, Path and PathOptions: a tween interpolates its value over frames with its ease, loops and delay, then calls OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Plugins.Core.PathCore;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// This stub has only four eases; DOTween's Ease enum has many more, such as InOutSine or
	/// OutBounce.
	/// </summary>
	public enum Ease { Linear, OutQuad, InBack, OutBack }
	public enum LoopType { Restart, Yoyo, Incremental }

	public abstract class Tween
	{
		internal object target;
		internal float duration, delay, position;
		internal int loops = 1, completedLoops;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool isRelative, isSpeedBased, isPlaying = true, isComplete, active = true, started;
		internal TweenCallback onComplete;
		internal Func<float> startup;		// reads the start value; returns the distance (for speed-based tweens)
		internal Action<float, int> apply;	// eased fraction (may overshoot 0..1) and the loop count (Incremental)

		internal void Update(float dt)
		{
			if (!isPlaying) return;
			if (delay > 0)
			{
				delay -= dt;
				if (delay > 0) return;
				dt = -delay;
				delay = 0;
			}
			if (!started) Startup();
			position += dt;
			Render();
		}

		internal void Startup()
		{
			started = true;
			float distance = startup();
			if (isSpeedBased) duration = duration > 0 ? distance / duration : 0;
		}

		internal void Render()
		{
			while (position >= duration && !isComplete)
			{
				if (duration <= 0 || (loops >= 0 && completedLoops >= loops - 1))
				{
					position = duration;
					isComplete = true;
				}
				else
				{
					position -= duration;
					completedLoops++;
				}
			}
			float t = duration > 0 ? position / duration : 1;
			if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) t = 1 - t;
			apply(Evaluate(ease, t), loopType == LoopType.Incremental ? completedLoops : 0);
			if (!isComplete) return;
			active = false;	// auto-kill
			if (onComplete == null) return;
			try { onComplete(); }
			catch (Exception e) { Debug.LogError(e.ToString()); }
		}

		static float Evaluate(Ease e, float t)
		{
			const float s = 1.70158f;
			switch (e)
			{
				case Ease.OutQuad: return -t * (t - 2);
				case Ease.InBack: return t * t * ((s + 1) * t - s);
				case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
				default: return t;
			}
		}
	}

	public class Tweener : Tween { }

	public class TweenParams
	{
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;

		public TweenParams SetEase(Ease ease) { this.ease = ease; return this; }
		public TweenParams OnComplete(TweenCallback action) { onComplete = action; return this; }
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public class TweenerCore<T1, T2, TPlugOptions> : Tweener
	{
		internal T2 endValue;
		internal TPlugOptions plugOptions;
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct PathOptions
	{
		internal bool isClosedPath;
	}
}

namespace DG.Tweening.Plugins.Core.PathCore
{
	// At start-up, the points the tween really goes through (start first), sampled into a polyline walked at constant speed.
	public class Path
	{
		internal PathType type;
		List<Vector3> points = new List<Vector3>();
		List<float> lengths = new List<float>();
		internal float length;

		internal Path(PathType type) { this.type = type; }

		internal void Build(Vector3[] p, bool closed)
		{
			points.Clear();
			int n = p.Length;
			for (int i = 0; i < n - 1; i++)
			{
				if (type == PathType.Linear)
				{
					points.Add(p[i]);
					continue;
				}
				// Catmull-Rom through p[i] and p[i+1]; beyond the ends the control point wraps (closed) or mirrors
				Vector3 p0 = i > 0 ? p[i - 1] : closed ? p[n - 2] : 2 * p[0] - p[1];
				Vector3 p3 = i < n - 2 ? p[i + 2] : closed ? p[1] : 2 * p[n - 1] - p[n - 2];
				for (int k = 0; k < 10; k++)
				{
					float t = k / 10f;
					points.Add(0.5f * (2 * p[i] + (p[i + 1] - p0) * t + (2 * p0 - 5 * p[i] + 4 * p[i + 1] - p3) * (t * t)
						+ (3 * p[i] - p0 - 3 * p[i + 1] + p3) * (t * t * t)));
				}
			}
			points.Add(p[n - 1]);
			lengths.Clear();
			length = 0;
			for (int i = 1; i < points.Count; i++)
			{
				length += (points[i] - points[i - 1]).magnitude;
				lengths.Add(length);
			}
		}

		internal Vector3 Point(float f)
		{
			float d = Mathf.Clamp01(f) * length;
			for (int i = 0; i < lengths.Count; i++)
			{
				if (d > lengths[i] && i < lengths.Count - 1) continue;
				float from = i == 0 ? 0 : lengths[i - 1], seg = lengths[i] - from;
				return seg > 0 ? Vector3.LerpUnclamped(points[i], points[i + 1], (d - from) / seg) : points[i + 1];
			}
			return points[0];
		}
	}
}
