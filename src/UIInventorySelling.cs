using UnityEngine;
using System.Collections.Generic;

// Selling: items of the storage (equipped ones are not there) for the sell price of their type and grade (EquipStoreData).
public class UIInventorySelling : MonoBehaviour
{
	public UIEquipmentIcon[] itemIcons;
	public UILabel countLabel;
	public UILabel priceLabel;

	private List<InventoryGameItem> _items = new List<InventoryGameItem>();

	private static UIInventorySelling instance;
	public static UIInventorySelling Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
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
