using UnityEngine;
using System.Collections.Generic;

// The item catalogue: the items of a type in the item table, one at a time, marked when the player owns one.
// markers: one a type (weapon, artifact), on for the type shown.
public class UIItemCatalogueViewer : MonoBehaviour
{
	public GameObject group;
	public GameObject[] markers;
	public GameObject ownedMarker;
	public UIEquipmentIcon icon;
	public UILabel descriptionLabel;
	public UILabel pageLabel;

	private List<int> _indexes = new List<int>();
	private ItemType _type = ItemType.none;
	private int _page = 0;
	private bool _isShow = false;

	public void Show(ItemType type)
	{
		_type = type;
		_indexes = ItemContainer.Instance.GetItemIndexList(type);
		_indexes.Sort();
		_page = 0;
		_isShow = true;

		NGUITools.SetActive(group, true);
		for (int i = 0; markers != null && i < markers.Length; ++i)
		{
			NGUITools.SetActive(markers[i], i == (int)type - 1);
		}
		updateUI();
	}

	public void OnNextButtonClick()
	{
		movePage(1);
	}

	public void OnPrevButtonClick()
	{
		movePage(-1);
	}

	void movePage(int step)
	{
		if (!_isShow || _indexes.Count <= 0)
		{
			return;
		}
		_page = (_page + step + _indexes.Count) % _indexes.Count;
		updateUI();
	}

	void updateUI()
	{
		InventoryGameItem item = null;
		if (_page < _indexes.Count)
		{
			int index = _indexes[_page];
			InventoryBaseItem baseItem = UIInventory.Instance != null ? UIInventory.Instance.GetBaseItem(index) : null;
			item = new InventoryGameItem(baseItem, _type, 0, index, 1, 1);
		}

		if (icon != null)
		{
			icon.UpdateIcon(item);
		}
		if (descriptionLabel != null)
		{
			string name = string.Empty, description = string.Empty, attack = string.Empty;
			if (item != null)
			{
				CartonUnityHelper.GetItemTooltipString(item, out name, out description, out attack);
			}
			descriptionLabel.text = description;
		}
		if (pageLabel != null)
		{
			pageLabel.text = string.Format("{0} / {1}", _page + 1, _indexes.Count);
		}
		NGUITools.SetActive(ownedMarker, item != null && PlayerBaseInformationManager.Instance.inventoryList.Exists(x => x.index == item.index));
	}

	public bool CheckAndHide()
	{
		if (!_isShow)
		{
			return false;
		}
		ResetMarkers();
		return true;
	}

	// back to no type shown
	public void ResetMarkers()
	{
		_isShow = false;
		_type = ItemType.none;
		for (int i = 0; markers != null && i < markers.Length; ++i)
		{
			NGUITools.SetActive(markers[i], false);
		}
		NGUITools.SetActive(ownedMarker, false);
		NGUITools.SetActive(group, false);
	}
}
