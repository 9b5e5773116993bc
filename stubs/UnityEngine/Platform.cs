// Stand-in for Unity's RuntimePlatform (Unity's values).
namespace UnityEngine
{
	/// <summary>
	/// Only four of Unity's platforms.
	/// </summary>
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
}
