// Stand-in for SmoothMoves' BoneAnimation and AnimationStateSM: plain state holders; the playing animation runs its frames at its speed and stops at its end.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	public class AnimationStateSM
	{
		public string name;
		public float speed = 1f;
		public float frame;
		public int totalFrames;
		public float length;
	}

	public class BoneAnimation : MonoBehaviour
	{
		// The animations, as the prefab names them; one asked for by another name is a new, empty one.
		public List<AnimationStateSM> animationStates = new List<AnimationStateSM>();
		[System.NonSerialized] AnimationStateSM playing;

		public AnimationStateSM this[string name]
		{
			get
			{
				AnimationStateSM state = animationStates.Find(s => s.name == name);
				if (state == null) animationStates.Add(state = new AnimationStateSM { name = name });
				return state;
			}
		}

		public void Play(string name) { playing = this[name]; }

		void Update()
		{
			if (playing == null) return;
			if (playing.length > 0f) playing.frame += playing.speed * Time.deltaTime * playing.totalFrames / playing.length;
			if (playing.frame >= playing.totalFrames || playing.frame <= 0f)
			{
				playing.frame = Mathf.Clamp(playing.frame, 0f, playing.totalFrames);
				playing = null;
			}
		}
	}
}
