// Stand-in for Unity's Time: the Player's loop advances it a fixed step (1/60 s) a frame, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get; internal set; }
	}
}
