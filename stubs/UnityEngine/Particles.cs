// Stand-in for Unity's particle systems: play, stop and clear over time (duration, loop, particle lifetime); nothing is drawn.
using System;

namespace UnityEngine
{
	// Unity gives every particle system its renderer.
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float startSpeed = 5f;
		public float startLifetime = 5f;
		[NonSerialized] float playedAt = float.NaN, stoppedAt = float.NaN;
		[NonSerialized] bool touched; // Play, Stop or Clear called, or playOnAwake taken into account

		// Play on awake: counted from the first time the system is looked at.
		void Wake()
		{
			if (touched) return;
			touched = true;
			if (playOnAwake) playedAt = Time.time;
		}

		float emitEnd { get { return loop ? float.PositiveInfinity : playedAt + duration; } }

		public bool isPlaying
		{
			get { Wake(); return !float.IsNaN(playedAt) && float.IsNaN(stoppedAt) && Time.time < emitEnd; }
		}

		// Emitting, or some particle still alive.
		public bool IsAlive()
		{
			Wake();
			if (float.IsNaN(playedAt)) return false;
			float end = Math.Min(emitEnd, float.IsNaN(stoppedAt) ? float.PositiveInfinity : stoppedAt);
			return Time.time < end + startLifetime;
		}

		public void Play()
		{
			touched = true;
			if (!isPlaying) { playedAt = Time.time; stoppedAt = float.NaN; }
		}

		public void Stop()
		{
			Wake();
			if (isPlaying) stoppedAt = Time.time;
		}

		// Removes the particles: a stopped system is then dead, a playing one emits on.
		public void Clear()
		{
			Wake();
			if (!isPlaying) playedAt = float.NaN;
		}
	}

	// The legacy particle components: looked up for their renderer only.
	public class ParticleEmitter : Component { }
	public class ParticleAnimator : Component { }
}
