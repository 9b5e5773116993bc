/*
 * Show loads the item indexes of a type, sorts them and starts at page 0. The next and previous
 * buttons step one page and wrap around at either end. updateUI builds a display-only
 * InventoryGameItem for the current index and lights the owned marker when the player's inventory
 * holds that index. CheckAndHide and ResetMarkers close the viewer.
 */
using UnityEngine;
using System.Collections.Generic;

// The item catalogue: the items of a type in the item table, one at a time, marked when the player owns one.
public class UIItemCatalogueViewer : MonoBehaviour
{
	public GameObject group;
	public GameObject ownedMarker;
	public UIEquipmentIcon icon;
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
		// Adding the count before the modulo keeps the page from going negative: with 5 items,
		// page 0 and step -1 give (0 - 1 + 5) % 5 = 4.
		_page = (_page + step + _indexes.Count) % _indexes.Count;
		updateUI();
	}

	void updateUI()
	{
		InventoryGameItem item = null;
		// An empty list leaves item null, so the icon is cleared, the marker is hidden and the
		// label reads 1 / 0.
		if (_page < _indexes.Count)
		{
			int index = _indexes[_page];
			InventoryBaseItem baseItem = UIInventory.Instance != null ? UIInventory.Instance.GetBaseItem(index) : null;
			item = new InventoryGameItem(baseItem, _type, 0, index, 1, 1);
		}

		icon.UpdateIcon(item);
		pageLabel.text = string.Format("{0} / {1}", _page + 1, _indexes.Count);
		NGUITools.SetActive(ownedMarker, item != null && PlayerBaseInformationManager.Instance.inventoryList.Exists(x => x.index == item.index));
	}

	/// <summary>
	/// Returns whether the viewer was open, closing it if it was.
	/// </summary>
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
		NGUITools.SetActive(ownedMarker, false);
		NGUITools.SetActive(group, false);
	}
}
