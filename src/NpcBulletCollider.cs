/*
 * A serializable bullet collider: its shape type, center and radius.
 */
using UnityEngine;

[System.Serializable]
public class NpcBulletCollider
{
	public enum Type
	{
		circle,
	}

	public Type type;
	public Vector2 center;
	public float radius;
}
