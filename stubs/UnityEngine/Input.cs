// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode: keys and one finger (mirrored as the left mouse button) fed by the Player's typed commands.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();
		static bool mouseDown, mouseUp;
		static readonly Queue<Action> later = new Queue<Action>(); // one step a frame

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		// Host side (the Player). A key press: held down in the next frame, released (GetKeyUp) in the one after.
		public static void PressKey(KeyCode key) { later.Enqueue(() => up.Add(key)); }

		// A tap at screen point (x, y): Began in the next frame, Ended in the one after.
		public static void Touch(float x, float y)
		{
			var p = new Vector2(x, y);
			SetTouch(p, TouchPhase.Began);
			later.Enqueue(() => SetTouch(p, TouchPhase.Ended));
		}

		// A drag from (x1, y1) to (x2, y2): Began, then Moved over 10 frames, then Ended.
		public static void Drag(float x1, float y1, float x2, float y2)
		{
			Vector2 a = new Vector2(x1, y1), b = new Vector2(x2, y2);
			SetTouch(a, TouchPhase.Began);
			for (int i = 1; i <= 10; i++)
			{
				Vector2 p = Vector2.Lerp(a, b, i / 10f);
				later.Enqueue(() => SetTouch(p, TouchPhase.Moved));
			}
			later.Enqueue(() => SetTouch(b, TouchPhase.Ended));
		}

		static void SetTouch(Vector2 position, TouchPhase phase)
		{
			touches.Clear();
			touches.Add(new Touch { fingerId = 0, position = position, phase = phase });
			mousePosition = position;
			if (phase == TouchPhase.Began) mouseDown = true;
			if (phase == TouchPhase.Ended) mouseUp = true;
		}

		// Called by the frame loop at the end of every frame.
		public static void NextFrame()
		{
			up.Clear();
			mouseDown = mouseUp = false;
			touches.RemoveAll(t => t.phase == TouchPhase.Ended);
			for (int i = 0; i < touches.Count; i++)
			{
				Touch t = touches[i];
				t.phase = TouchPhase.Stationary;
				touches[i] = t;
			}
			if (later.Count > 0) later.Dequeue()();
		}
	}
}
