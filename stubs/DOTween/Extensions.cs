// Stand-in for DOTween's extension methods (TweenSettingsExtensions, TweenExtensions, ShortcutExtensions, the tk2d module's DOColor): the settings and shortcuts the game calls.
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.isSpeedBased = isSpeedBased; return t; }
		public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

		/// <summary>
		/// In this stub only the ease and OnComplete carry over, because this TweenParams holds
		/// nothing else. DOTween's SetAs also copies settings such as loops, delay and relative
		/// from the TweenParams.
		/// </summary>
		public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
		{
			t.ease = tweenParams.ease;
			t.onComplete = tweenParams.onComplete;
			return t;
		}

		// only AxisConstraint.None exists here: nothing is locked
		public static TweenerCore<Vector3, Path, PathOptions> SetOptions(this TweenerCore<Vector3, Path, PathOptions> t, bool closePath, AxisConstraint lockPosition, AxisConstraint lockRotation)
		{
			t.plugOptions.isClosedPath = closePath;
			return t;
		}
	}

	public static class TweenExtensions
	{
		// jumps to the end (not for infinite loops, like DOTween) and calls OnComplete
		public static void Complete(this Tween t)
		{
			if (!t.active || t.isComplete || t.loops < 0) return;
			if (!t.started) t.Startup();
			t.delay = 0;
			t.completedLoops = t.loops - 1;
			t.position = t.duration;
			t.Render();
		}

		public static bool IsComplete(this Tween t) { return t.isComplete; }
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return VectorTween(target, () => target.position, x => target.position = x, duration, (s, rel) => rel ? endValue : endValue - s);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration)
		{
			return VectorTween(target, () => target.position, x => target.position = x, duration, (s, rel) => new Vector3(rel ? endValue : endValue - s.x, 0, 0));
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return VectorTween(target, () => target.position, x => target.position = x, duration, (s, rel) => new Vector3(0, rel ? endValue : endValue - s.y, 0));
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return VectorTween(target, () => target.localPosition, x => target.localPosition = x, duration, (s, rel) => rel ? endValue : endValue - s);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return VectorTween(target, () => target.localPosition, x => target.localPosition = x, duration, (s, rel) => new Vector3(rel ? endValue : endValue - s.x, 0, 0));
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return VectorTween(target, () => target.localPosition, x => target.localPosition = x, duration, (s, rel) => new Vector3(0, rel ? endValue : endValue - s.y, 0));
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			Vector3 end = new Vector3(endValue, endValue, endValue);
			return VectorTween(target, () => target.localScale, x => target.localScale = x, duration, (s, rel) => rel ? end : end - s);
		}

		// Fast: each euler angle turns the short way (less than 180 degrees)
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return VectorTween(target, () => target.localEulerAngles, x => target.localEulerAngles = x, duration,
				(s, rel) => rel ? endValue : new Vector3(Turn(s.x, endValue.x), Turn(s.y, endValue.y), Turn(s.z, endValue.z)));
		}

		static float Turn(float from, float to)
		{
			float d = (to - from) % 360f;
			return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
		}

		// The tween goes from the current local position through the waypoints (offsets from it when relative).
		public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
		{
			var t = new TweenerCore<Vector3, Path, PathOptions> { endValue = new Path(pathType) };
			Vector3 shift = Vector3.zero;
			t.startup = () =>
			{
				Vector3 start = target.localPosition;
				bool closed = t.plugOptions.isClosedPath;
				Vector3[] p = new Vector3[path.Length + (closed ? 2 : 1)];
				p[0] = start;
				for (int i = 0; i < path.Length; i++) p[i + 1] = t.isRelative ? start + path[i] : path[i];
				if (closed) p[p.Length - 1] = start;
				t.endValue.Build(p, closed);
				shift = p[p.Length - 1] - start;
				return t.endValue.length;
			};
			t.apply = (e, loop) => target.localPosition = t.endValue.Point(e) + shift * loop;
			return DOTween.Add(t, target, duration);
		}

		static Tweener VectorTween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Func<Vector3, bool, Vector3> changeOf)
		{
			var t = new Tweener();
			Vector3 start = Vector3.zero, change = Vector3.zero;
			t.startup = () =>
			{
				start = getter();
				change = changeOf(start, t.isRelative);
				return change.magnitude;
			};
			t.apply = (e, loop) => setter(start + change * (e + loop));
			return DOTween.Add(t, target, duration);
		}

		internal static Tweener ColorTween(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			var t = new Tweener();
			Color start = default(Color);
			t.startup = () =>
			{
				start = getter();
				return 0;
			};
			t.apply = (e, loop) => setter(start + (endValue - start) * e);
			return DOTween.Add(t, target, duration);
		}
	}

	public static class ShortcutExtensionsTk2d
	{
		public static Tweener DOColor(this tk2dBaseSprite target, Color endValue, float duration)
		{
			return ShortcutExtensions.ColorTween(target, () => target.color, x => target.color = x, endValue, duration);
		}
	}
}
