/*
 * Component-typed shortcuts to ObjectPool: each works on the component's gameObject, and Spawn
 * returns the same component type from the spawned instance.
 */
using UnityEngine;

public static class ObjectPoolExtensions
{
	public static void CreatePool<T>(this T prefab) where T : Component
	{
		// A count of 0 only registers an empty pool; no instance is made.
		ObjectPool.CreatePool(prefab.gameObject, 0);
	}

	public static void Pooling<T>(this T prefab, int count) where T : Component
	{
		ObjectPool.CreatePool(prefab.gameObject, count);
	}

	public static T Spawn<T>(this T prefab) where T : Component
	{
		// Without a position, the prefab's own position and rotation are used.
		Transform t = prefab.transform;
		return Spawn(prefab, t.position, t.rotation);
	}

	public static T Spawn<T>(this T prefab, Vector3 position) where T : Component
	{
		return Spawn(prefab, position, prefab.transform.rotation);
	}

	public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		return ObjectPool.Spawn(prefab.gameObject, position, rotation).GetComponent<T>();
	}

	public static void Recycle<T>(this T obj) where T : Component
	{
		ObjectPool.Recycle(obj.gameObject);
	}
}
