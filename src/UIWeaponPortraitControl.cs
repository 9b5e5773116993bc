using UnityEngine;

// The weapon card portrait of the item menu: dragged to look it over, Reset puts it back where it was.
public class UIWeaponPortraitControl : MonoBehaviour
{
	Vector3 _startLocalPosition;

	void Awake()
	{
		_startLocalPosition = transform.localPosition;
	}

	void OnDrag(Vector2 delta)
	{
		transform.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	public void Reset()
	{
		transform.localPosition = _startLocalPosition;
	}
}
