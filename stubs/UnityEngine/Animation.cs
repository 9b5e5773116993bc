// Stand-in for Unity's legacy Animation: Play starts it, isPlaying holds until its clip's length has passed; nothing moves.
using System;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public float length = 1f; // the length of its clip, in seconds
		[NonSerialized] float playedAt = float.NegativeInfinity;

		public bool Play()
		{
			playedAt = Time.time;
			return true;
		}

		public bool isPlaying { get { return Time.time < playedAt + length; } }
	}
}
