using UnityEngine;

/// <summary>
/// Base of the components that ObjectPool reuses.
/// </summary>
public class RecycleObject : MonoBehaviour
{
	protected bool isInit = false;
	protected bool execProc = false;

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	/// <summary>
	/// Called when the object goes back to the pool: reset what must not carry over to the next use.
	/// </summary>
	public virtual void Clear()
	{
	}

	public void Recycle()
	{
		ObjectPool.Recycle(gameObject);
	}

	/// <summary>
	/// Recycles the object if it carries the tag, else destroys it.
	/// </summary>
	public static void recycleObjectWithTag(RecycleObject obj, string tag)
	{
		if (obj.CompareTag(tag))
		{
			obj.Recycle();
		}
		else
		{
			Destroy(obj.gameObject);
		}
	}
}
