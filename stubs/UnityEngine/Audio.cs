// Stand-in for Unity's AudioClip and AudioSource: plain state; nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length; // seconds
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;

		// Nothing is heard: playing leaves no state that the game reads.
		public void Play() { }
	}
}
