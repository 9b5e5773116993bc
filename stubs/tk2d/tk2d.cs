// Stand-in for 2D Toolkit's sprites, sprite animator and camera: plain state holders; clips play for their frames/fps seconds, fire their events and end.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// No atlases here: one collection for every sprite, its names numbered as they are first asked for.
public class tk2dSpriteCollectionData : UnityEngine.Object
{
	internal static readonly tk2dSpriteCollectionData Shared = new tk2dSpriteCollectionData();
	public List<string> spriteNames = new List<string>();

	public int GetSpriteIdByName(string name)
	{
		// Here an ID is the order in which a name is first asked for, and an unseen name is added,
		// whereas 2D Toolkit looks names up in the collection it built.
		if (!spriteNames.Contains(name)) spriteNames.Add(name);
		return spriteNames.IndexOf(name);
	}
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public int spriteId;
	public Color color { get; set; } = Color.white;
	public Vector3 scale { get; set; } = Vector3.one;

	public bool FlipX
	{
		get { return scale.x < 0; }
		set { scale = new Vector3(value ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x), scale.y, scale.z); }
	}

	public bool FlipY
	{
		get { return scale.y < 0; }
		set { scale = new Vector3(scale.x, value ? -Mathf.Abs(scale.y) : Mathf.Abs(scale.y), scale.z); }
	}

	public int SortingOrder
	{
		get { return renderer.sortingOrder; }
		set { renderer.sortingOrder = value; }
	}

	public int GetSpriteIdByName(string name) { return tk2dSpriteCollectionData.Shared.GetSpriteIdByName(name); }
	/// <summary>
	/// Only records the ID here; 2D Toolkit also rebuilds the sprite's mesh.
	/// </summary>
	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
	public void SetSprite(string spriteName) { spriteId = GetSpriteIdByName(spriteName); }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTiledSprite : tk2dBaseSprite { }

public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }

	public string name;
	public int frameCount;
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Once;
	public int[] eventFrames = new int[0];
}

// A library of clips, loaded from a text file (Resources.Load(path, typeof(tk2dSpriteAnimation)), or `Library=@path` in a prefab):
// one clip a line, "<name> frames=<n> fps=<n> [wrap=Loop|Once] [events=<frame>,<frame>...]"; wrap is Once unless said.
public class tk2dSpriteAnimation : UnityEngine.Object
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public static tk2dSpriteAnimation FromText(string text)
	{
		var list = new List<tk2dSpriteAnimationClip>();
		foreach (string line in text.Split('\n'))
		{
			string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			var clip = new tk2dSpriteAnimationClip { name = words[0] };
			for (int i = 1; i < words.Length; i++)
			{
				string[] kv = words[i].Split('=');
				if (kv[0] == "frames") clip.frameCount = int.Parse(kv[1]);
				else if (kv[0] == "fps") clip.fps = float.Parse(kv[1], CultureInfo.InvariantCulture);
				else if (kv[0] == "wrap") clip.wrapMode = (tk2dSpriteAnimationClip.WrapMode)Enum.Parse(typeof(tk2dSpriteAnimationClip.WrapMode), kv[1]);
				else if (kv[0] == "events") clip.eventFrames = Array.ConvertAll(kv[1].Split(','), int.Parse);
			}
			list.Add(clip);
		}
		return new tk2dSpriteAnimation { clips = list.ToArray() };
	}

	public tk2dSpriteAnimationClip GetClipByName(string name) { return Array.Find(clips, c => c.name == name); }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public int DefaultClipId;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	[NonSerialized] float clipTime;
	[NonSerialized] int framesDone;

	[field: NonSerialized] public tk2dSpriteAnimationClip CurrentClip { get; private set; }
	[field: NonSerialized] public bool Playing { get; private set; }

	public tk2dSpriteAnimationClip GetClipByName(string name) { return Library == null ? null : Library.GetClipByName(name); }

	public void Play()
	{
		if (CurrentClip == null && Library != null && DefaultClipId < Library.clips.Length) CurrentClip = Library.clips[DefaultClipId];
		Play(CurrentClip);
	}

	public void Play(string name) { Play(GetClipByName(name)); }

	public void Play(tk2dSpriteAnimationClip clip)
	{
		CurrentClip = clip;
		Playing = clip != null;
		clipTime = 0f;
		framesDone = 0;
	}

	public void Stop() { Playing = false; }

	void Update()
	{
		if (!Playing) return;
		tk2dSpriteAnimationClip clip = CurrentClip;
		clipTime += Time.deltaTime * clip.fps;
		bool once = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once;
		int reached = once ? Math.Min((int)clipTime + 1, clip.frameCount) : (int)clipTime + 1;
		// each frame shown since the last update fires its event
		while (framesDone < reached && clip.frameCount > 0)
		{
			int frame = framesDone++ % clip.frameCount;
			if (AnimationEventTriggered == null || Array.IndexOf(clip.eventFrames, frame) < 0) continue;
			AnimationEventTriggered(this, clip, frame);
			if (!Playing || CurrentClip != clip) return;
		}
		if (once && clipTime >= clip.frameCount)
		{
			Playing = false;
			if (AnimationCompleted != null) AnimationCompleted(this, clip);
		}
	}
}

public class tk2dCameraSettings
{
	public enum OrthographicType { PixelsPerMeter }

	public OrthographicType orthographicType = OrthographicType.PixelsPerMeter;
	public float orthographicPixelsPerMeter = 100f;
}

public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 960;
	public int nativeResolutionHeight = 640;
	public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();

	/// <summary>
	/// Always this camera here; 2D Toolkit returns the camera it inherits settings from, when one
	/// is set.
	/// </summary>
	public tk2dCamera SettingsRoot { get { return this; } }

	// What the camera sees, in world units, centred on the camera.
	public Rect ScreenExtents
	{
		get
		{
			float h = nativeResolutionHeight / CameraSettings.orthographicPixelsPerMeter;
			float w = h * nativeResolutionWidth / nativeResolutionHeight;
			return new Rect(-w / 2f, -h / 2f, w, h);
		}
	}
}
