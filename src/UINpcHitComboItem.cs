/*
 * One digit of a hit combo counter. Setting Value marks it dirty, and LateUpdate writes the new
 * digit. The old label then shows the value minus one while the new label scales from fromScale to
 * toScale. When the tween ends the old label is cleared.
 */
using UnityEngine;

public class UINpcHitComboItem : MonoBehaviour
{
	public UILabel oldValueLabel;
	public UILabel newValueLabel;

	private int _value;
	
	public Vector3 fromScale = new Vector3(3.0f, 3.0f, 1.0f);
	public Vector3 toScale = Vector3.one;
	public float scaleDuration = 1.0f;
	
	public int index = -1;
	public bool onlyPositive = true;

	private bool isUpdateUI;

	public int Value
	{
		get { return _value; }
		set
		{
			_value = value;
			isUpdateUI = true;
		}
	}

	/// <summary>
	/// Clears both labels without flagging an update, so no animation plays.
	/// </summary>
	public void HideDigits()
	{
		_value = 0;
		oldValueLabel.text = string.Empty;
		newValueLabel.text = string.Empty;
	}

	void SetNewLabel()
	{
		if (newValueLabel == null)
			return;

		newValueLabel.text = _value.ToString();
	}
	
	void EmptyOldLabel()
	{
		if (oldValueLabel == null)
			return;

		oldValueLabel.text = string.Empty;
	}
	
	void LateUpdate()
	{
		if (isUpdateUI)
		{
			SetNewLabel();
			UpdateUI();
		}
	}

	void UpdateUI()
	{
		isUpdateUI = false;

		if (oldValueLabel == null || newValueLabel == null)
			return;

		TweenScale scaleTween = newValueLabel.gameObject.GetComponent<TweenScale>();
		if (scaleTween == null)
		{
			scaleTween = newValueLabel.gameObject.AddComponent<TweenScale>();
			EventDelegate.Add(scaleTween.onFinished, new EventDelegate.Callback(EmptyOldLabel));
		}

		// Example: Value 0 gives -1, which is shown as 0 when onlyPositive is set.
		int oldValue = _value - 1;
		if (onlyPositive && oldValue < 0)
			oldValue = 0;

		oldValueLabel.text = oldValue.ToString();
		scaleTween.from = fromScale;
		scaleTween.to = toScale;
		scaleTween.duration = scaleDuration;
		scaleTween.ResetToBeginning();
		scaleTween.PlayForward();
	}
}
