/*
 * Keeps up to two chosen storage items in _items, and the price, the icon slots and the button all
 * read that list. UpdateItemIcon puts an item in or takes it out, checking it with canTake first.
 * Each change ends in updateUI, so the icons, the price and the price colour stay in step. The
 * button checks the count and the gold, then hands the uids to UIInventory.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkModule;

// Compound: two items of the storage of the same type and grade, at their level max, make one of the next grade
// for the compound price of their grade (EquipStoreData; 0 = the last grade, no compound). The compound button sends compound_item.
public class UIInventoryWeaponCompound : MonoBehaviour
{
	/// <summary>
	/// Both the number of items a compound needs and the most items UpdateItemIcon will hold.
	/// </summary>
	const int COMPOUND_COUNT = 2;

	public UIEquipmentIcon[] itemIcons;
	public UILabel priceLabel;
	public UIButton compoundButton;

	private List<InventoryGameItem> _items = new List<InventoryGameItem>();
	/// <summary>
	/// The inspector colour, kept in Awake so updateUI can go back to it after showing red.
	/// </summary>
	private Color _priceLabelColor = Color.white;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null while no panel exists.
	/// </summary>
	private static UIInventoryWeaponCompound instance;
	public static UIInventoryWeaponCompound Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
		_priceLabelColor = priceLabel.color;
		if (compoundButton != null)
		{
			compoundButton.onClick.Add(new EventDelegate(this, "OnCompoundButtonClick"));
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
		if (item == null)
		{
			return;
		}

		// A third item while two are held is ignored with no message, though updateUI still runs.
		if (_items.Contains(item))
		{
			_items.Remove(item);
		}
		else if (_items.Count < COMPOUND_COUNT)
		{
			LocalizationTag refusal;
			if (!canTake(item, out refusal))
			{
				UIMessageBox.showOk(Localization.Get(refusal), Localization.Get(LocalizationTag.UI_MENU_OK), null);
				return;
			}
			_items.Add(item);
		}
		updateUI();
	}

	bool canTake(InventoryGameItem item, out LocalizationTag refusal)
	{
		// Left as the refusal when only the level check at the end fails.
		refusal = LocalizationTag.UI_LEVEL_LACK;
		if (EquipStoreContainer.Instance.GetCompoundPrice(item.currentType, item.grade) <= 0)
		{
			refusal = LocalizationTag.SERVER_MESSAGE_20016;
			return false;
		}
		// Compared with the first slot only; since every taken item passed this check, both share
		// type and grade, which GetPrice relies on.
		if (_items.Count > 0 && (_items[0].currentType != item.currentType || _items[0].grade != item.grade))
		{
			refusal = LocalizationTag.SERVER_MESSAGE_20017;
			return false;
		}
		// The item's exp must reach the level max of its type and grade.
		return WeaponLevelupContainer.Instance.GetLevel(item.exp) >= EquipStoreContainer.Instance.getLevelupMax(item.currentType, item.grade);
	}

	// refused here: fewer than two items, gold
	public void OnCompoundButtonClick()
	{
		if (_items.Count < COMPOUND_COUNT)
		{
			UIMessageBox.showOk(Localization.Get(LocalizationTag.UI_MESSAGE_LACK_ITEM), Localization.Get(LocalizationTag.UI_MENU_OK), null);
			return;
		}
		if (PlayerBaseInformationManager.Instance.gold < GetPrice())
		{
			UIMessageBox.showAddGold();
			return;
		}

		Dictionary<string, object> data = new Dictionary<string, object>();
		// Uids are sent in slot order.
		data.Add("items", _items.ConvertAll(x => x.uid).ToArray());
		UIInventory.Instance.CheckSaveEquipAndSendData(PacketInfo.compound_item, data);
	}

	public int GetPrice()
	{
		// Priced from the first item; an empty list costs 0.
		return _items.Count > 0 ? EquipStoreContainer.Instance.GetCompoundPrice(_items[0].currentType, _items[0].grade) : 0;
	}

	void updateUI()
	{
		for (int i = 0; i < itemIcons.Length; ++i)
		{
			// Slots past the held items get null, which empties them.
			itemIcons[i].UpdateIcon(i < _items.Count ? _items[i] : null);
		}

		int price = GetPrice();
		priceLabel.text = CartonUnityHelper.SeperatedPointString(price);
		priceLabel.color = PlayerBaseInformationManager.Instance.gold >= price ? _priceLabelColor : new Color(1f, 0f, 0f);
	}
}
