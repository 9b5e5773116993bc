// Stand-in for Unity's Camera and Screen: an orthographic camera over a screen of fixed size; nothing is drawn.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		// Pixels to world: the screen spans 2 * orthographicSize in height around the camera; z is the distance ahead.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float halfH = orthographicSize, halfW = halfH * Screen.width / Screen.height;
			var local = new Vector3((p.x / Screen.width * 2f - 1f) * halfW, (p.y / Screen.height * 2f - 1f) * halfH, p.z);
			return transform.position + transform.rotation * local;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}
}
