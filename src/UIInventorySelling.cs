using UnityEngine;
using System.Collections.Generic;
using NetworkModule;

// Selling: items of the storage (equipped ones are not there) for the sell price of their type and grade (EquipStoreData).
// The sell button sends sell_item.
public class UIInventorySelling : MonoBehaviour
{
	public UIEquipmentIcon[] itemIcons;
	public UILabel countLabel;
	public UILabel priceLabel;
	public UIButton sellButton;

	private List<InventoryGameItem> _items = new List<InventoryGameItem>();

	private static UIInventorySelling instance;
	public static UIInventorySelling Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
		if (sellButton != null)
		{
			sellButton.onClick.Add(new EventDelegate(this, "OnSellButtonClick"));
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void Clear()
	{
		_items.Clear();
		updateUI();
	}

	// an item taken, or given back when it is taken already
	public void UpdateItemIcon(InventoryGameItem item)
	{
		if (item == null || EquipStoreContainer.Instance.getSellPrice(item.currentType, item.grade) < 0)
		{
			return;
		}
		if (_items.Contains(item))
		{
			_items.Remove(item);
		}
		else
		{
			_items.Add(item);
		}
		updateUI();
	}

	// refused here: nothing chosen
	public void OnSellButtonClick()
	{
		if (_items.Count <= 0)
		{
			UIMessageBox.showOk(Localization.Get(LocalizationTag.UI_MESSAGE_LACK_ITEM), Localization.Get(LocalizationTag.UI_MENU_OK), null);
			return;
		}

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("items", _items.ConvertAll(x => x.uid).ToArray());
		UIInventory.Instance.CheckSaveEquipAndSendData(PacketInfo.sell_item, data);
	}

	public int GetPrice()
	{
		int price = 0;
		foreach (InventoryGameItem item in _items)
		{
			price += EquipStoreContainer.Instance.getSellPrice(item.currentType, item.grade);
		}
		return price;
	}

	void updateUI()
	{
		for (int i = 0; i < itemIcons.Length; ++i)
		{
			itemIcons[i].UpdateIcon(i < _items.Count ? _items[i] : null);
		}
		countLabel.text = _items.Count.ToString();
		priceLabel.text = CartonUnityHelper.SeperatedPointString(GetPrice());
	}
}
