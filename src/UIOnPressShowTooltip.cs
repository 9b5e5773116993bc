using UnityEngine;
using System.Collections;

public class UIOnPressShowTooltip : MonoBehaviour {

	public InventoryGameItem item = null;

	private bool onPressFlag = false;

	void OnPress(bool isPressed)
	{
		onPressFlag = isPressed;
		if (isPressed)
			StartCoroutine(doOnPressShowToolTip());
		else 
			ShowTooltip (false);
	}

	void OnDrag (Vector2 delta)
	{
		if (delta.magnitude > 0)
			onPressFlag = false;
	}

	IEnumerator doOnPressShowToolTip()
	{
 		yield return new WaitForSeconds(0.35f);
		if (onPressFlag)
			ShowTooltip(true);
	}

	void ShowTooltip (bool show)
	{
		InventoryGameItem _inventory_item = show ? item : null;

		if (_inventory_item != null)
		{
			UiInventoryTooltip.ShowText(_inventory_item);
		}
		else
		{
			UiInventoryTooltip.HideText();
		}
	}
}
