using UnityEngine;
using System.Collections.Generic;

// A panel that opens with its tweens played from the start (UIPanelOpenManager opens and closes it through this).
public class UITweenGroupList : MonoBehaviour
{
	public List<UITweener> tweens = new List<UITweener>();

	public void Open()
	{
		NGUITools.SetActive(gameObject, true);

		foreach (UITweener tween in tweens)
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}

	public void Close()
	{
		foreach (UITweener tween in tweens)
		{
			tween.enabled = false;
		}

		NGUITools.SetActive(gameObject, false);
	}
}
