/*
 * Shows the NPC hit combo as a row of digit items, with the ones digit at index 0. Setting Value
 * flags a refresh, and LateUpdate splits the number into digits, creates items as needed and hides
 * unused ones. The hit item is moved on screen when the count turns positive, and 1000 units aside
 * when it turns zero. Start builds five items and loads the saved combo.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINpcHitComboManager : MonoBehaviour
{
	public GameObject prefab;
	public GameObject uiHitItem;

	private UIWidget _uiHitItemWidget;
	private Transform _hitItemTransform;

	private Vector3 _offLocalPositionOffset = new Vector3(1000.0f, 0.0f, 0.0f);

	public Vector2 firstLabelOffset = Vector2.zero;
	public float labelGap = 30.0f;
	public int minimumDepth = 100;

	private List<UINpcHitComboItem> items = new List<UINpcHitComboItem>();
	
	private bool _isShow;

	private int _value;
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

	void Start()
	{
		for (int i = 0; i < 5; ++i)
		{
			makeItem(i);
		}

		_uiHitItemWidget = uiHitItem != null ? uiHitItem.GetComponent<UIWidget>() : null;
		_hitItemTransform = uiHitItem != null ? uiHitItem.transform : null;

		if (_hitItemTransform != null)
		{
			_hitItemTransform.localPosition = _offLocalPositionOffset;
		}

		if (PlayerStatusManager.Instance != null)
			Value = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameNpcHitCombo);
	}
	
	void LateUpdate()
	{
		if (isUpdateUI)
		{
			UpdateUI();
		}
	}

	void UpdateUI()
	{
		isUpdateUI = false;

		int idx = 0;

		int value = _value;
		int next = 0;
		
		// Example: 407 gives digits 7, 0 and 4 at idx 0, 1 and 2, and the loop ends when value
		// reaches 0. With _value 0 the loop runs once and blanks item 0.
		do
		{
			next = value / 10;

			if (items.Count <= idx)
			{
				makeItem(idx);
			}
			
			if (_value == 0)
			{
				items[0].HideDigits();
			}
			else
			{
				int digit = value - next * 10;
				// Only changed digits are reassigned, so unchanged digits don't replay their
				// tween.
				if (digit != items[idx].Value)
				{
					items[idx].Value = digit;
				}
	
				value = next;
			}

			++idx;
		} while (value > 0);
		
		if (idx < items.Count)
		{
			for (int i = idx; i < items.Count; ++i)
			{
				items[i].HideDigits();
			}
		}

		if (_value > 0)
		{
			if (_isShow)
				return;

			if (_hitItemTransform != null)
			{
				_hitItemTransform.localPosition = Vector3.zero;
			}
			
			_isShow = true;
		}
		else
		{
			if (!_isShow)
				return;
			
			if (_hitItemTransform != null)
			{
				_hitItemTransform.localPosition = _offLocalPositionOffset;
			}
			
			_isShow = false;
		}
	}

	void makeItem(int idx)
	{
		if (prefab == null)
			return;

		GameObject itemObject = NGUITools.AddChild(gameObject, prefab);
		// Each higher digit sits labelGap further left: idx 2 with a gap of 30 lands at x = -60
		// plus firstLabelOffset.x.
		float gapOffset = -labelGap * (float)idx;
		itemObject.name = idx.ToString();
		itemObject.transform.localPosition = new Vector3(gapOffset + firstLabelOffset.x, firstLabelOffset.y, 0.0f);

		UINpcHitComboItem comboItem = itemObject.GetComponent<UINpcHitComboItem>();
		comboItem.index = idx;

		if (comboItem != null)
		{
			items.Add(comboItem);
		}

		RefreshUIComboItemsWidgetDepth();
	}

	void RefreshUIComboItemsWidgetDepth()
	{
		// Depths count down from the highest index. With three items and minimumDepth 100, item 0
		// gets 104/105, item 2 gets 100/101, and the hit item gets 106, above all digits.
		int idx = items.Count - 1;

		if (_uiHitItemWidget != null)
		{
			_uiHitItemWidget.depth = minimumDepth + 2 * idx + 2;
		}

		foreach (UINpcHitComboItem item in items)
		{
			if (item.oldValueLabel != null)
			{
				item.oldValueLabel.depth = minimumDepth + 2 * idx;
			}

			if (item.newValueLabel != null)
			{
				item.newValueLabel.depth = minimumDepth + 2 * idx + 1;
			}

			--idx;
		}
	}
}
