using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Prefab-keyed object pool. Spawn hands out a recycled instance and Instantiates only when none is free.
/// </summary>
public static class ObjectPool
{
	// prefab -> free (recycled, inactive) instances
	static Dictionary<GameObject, List<GameObject>> pooledObjects = new Dictionary<GameObject, List<GameObject>>();
	// instance -> the prefab it was made from, for every instance the pool made
	static Dictionary<GameObject, GameObject> owners = new Dictionary<GameObject, GameObject>();

	static List<GameObject> getPool(GameObject prefab)
	{
		List<GameObject> list;
		if (!pooledObjects.TryGetValue(prefab, out list))
		{
			list = new List<GameObject>();
			pooledObjects.Add(prefab, list);
		}
		return list;
	}

	static GameObject make(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		GameObject obj = (GameObject)Object.Instantiate(prefab, position, rotation);
		owners.Add(obj, prefab);
		return obj;
	}

	/// <summary>
	/// Makes sure the pool holds at least count inactive instances.
	/// </summary>
	public static void CreatePool(GameObject prefab, int count)
	{
		List<GameObject> list = getPool(prefab);
		Transform t = prefab.transform;
		for (int i = list.Count; i < count; i++)
		{
			GameObject obj = make(prefab, t.position, t.rotation);
			obj.SetActive(false);
			list.Add(obj);
		}
	}

	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		List<GameObject> list = getPool(prefab);
		GameObject obj = null;
		while (obj == null && list.Count > 0)
		{
			obj = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
		}

		if (obj == null)
		{
			return make(prefab, position, rotation);
		}

		Transform t = obj.transform;
		t.position = position;
		t.rotation = rotation;
		obj.SetActive(true);
		return obj;
	}

	/// <summary>
	/// An instance of the pool is cleared, deactivated and put back; any other object is destroyed.
	/// </summary>
	public static void Recycle(GameObject obj)
	{
		GameObject prefab;
		if (!owners.TryGetValue(obj, out prefab))
		{
			Object.Destroy(obj);
			return;
		}

		List<GameObject> list = getPool(prefab);
		if (list.Contains(obj))
		{
			return;
		}

		RecycleObject ro = obj.GetComponent<RecycleObject>();
		if (ro != null)
		{
			ro.Clear();
		}
		obj.transform.parent = null;
		obj.SetActive(false);
		list.Add(obj);
	}

	/// <summary>
	/// Logs how many instances of each prefab the stage needed (to tune ObjectPoolManager's pooling counts).
	/// </summary>
	public static void Record(StageType type, StageDifficulty difficulty, int level)
	{
		Dictionary<GameObject, int> counts = new Dictionary<GameObject, int>();
		foreach (GameObject prefab in owners.Values)
		{
			int count;
			counts.TryGetValue(prefab, out count);
			counts[prefab] = count + 1;
		}

		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("ObjectPool record {0} {1} {2}", type, difficulty, level);
		foreach (var pair in counts)
		{
			if (pair.Key == null)
			{
				continue;
			}
			sb.AppendLine();
			sb.AppendFormat("{0} : {1}", pair.Key.name, pair.Value);
		}
		Debug.Log(sb.ToString());
	}

	/// <summary>
	/// Empties the pools before a scene change; the resting instances are destroyed.
	/// </summary>
	public static void Clear()
	{
		foreach (List<GameObject> list in pooledObjects.Values)
		{
			foreach (GameObject obj in list)
			{
				if (obj != null)
				{
					Object.Destroy(obj);
				}
			}
		}
		pooledObjects.Clear();
		owners.Clear();
	}
}
