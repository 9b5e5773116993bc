/*
 * Shows the item tooltip once a press has been held for 0.35 seconds, and hides it on release.
 * onPressFlag links the delayed coroutine to later events: releasing or dragging clears it, so the
 * tooltip appears only for a still, held press.
 */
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
		InventoryGameItem shownItem = show ? item : null;

		if (shownItem != null)
		{
			UiInventoryTooltip.ShowText(shownItem);
		}
		else
		{
			UiInventoryTooltip.HideText();
		}
	}
}
