using UnityEngine;
using System.Collections.Generic;
using NetworkModule;

// Weapon level-up: a target weapon (from the item menu or the first storage click) fed with weapons of the storage.
// Each material gives the feed exp of its grade (EquipStoreData) up to the target's level max;
// each costs the level-up price of the target's level (WeaponLevelupData) in gold. The level-up button sends levelup_item.
public class UIInventoryWeaponLevelup : MonoBehaviour
{
	const int MATERIAL_COUNT_MAX = 5;

	public UIEquipmentIcon targetIcon;
	public UIEquipmentIcon[] materialIcons;
	public UILabel levelLabel;
	public UILabel expLabel;
	public UILabel priceLabel;
	public UIButton levelupButton;

	private InventoryGameItem _target;
	private List<InventoryGameItem> _materials = new List<InventoryGameItem>();
	private Color _priceLabelColor = Color.white;

	private static UIInventoryWeaponLevelup instance;
	public static UIInventoryWeaponLevelup Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
		_priceLabelColor = priceLabel.color;
		if (levelupButton != null)
		{
			levelupButton.onClick.Add(new EventDelegate(this, "OnLevelupButtonClick"));
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void Clear()
	{
		_target = null;
		_materials.Clear();
		updateUI();
	}

	// isTarget (or no target yet): the weapon to level up; else a material, taken or given back
	public void UpdateItemIcon(InventoryGameItem item, bool isTarget)
	{
		if (item == null || item.currentType != ItemType.weapon)
		{
			return;
		}

		if (isTarget || _target == null)
		{
			_target = item;
			_materials.Clear();
		}
		else if (item.uid == _target.uid)
		{
			Clear();
			return;
		}
		else if (_materials.Contains(item))
		{
			_materials.Remove(item);
		}
		else if (getLevel(_target.exp) >= getLevelMax())
		{
			UIMessageBox.showOk(Localization.Get(LocalizationTag.SERVER_MESSAGE_20015), Localization.Get(LocalizationTag.UI_MENU_OK), null);
			return;
		}
		else if (_materials.Count < MATERIAL_COUNT_MAX)
		{
			_materials.Add(item);
		}
		updateUI();
	}

	// the target and its materials go to the server (after the equipment, when it changed); refused here: no target, no material, gold
	public void OnLevelupButtonClick()
	{
		if (_target == null)
		{
			UIMessageBox.showOk(Localization.Get(LocalizationTag.UI_MESSAGE_SELECT_WEAPON_LEVELUP), Localization.Get(LocalizationTag.UI_MENU_OK), null);
			return;
		}
		if (_materials.Count <= 0)
		{
			UIMessageBox.showOk(Localization.Get(LocalizationTag.UI_MESSAGE_SELECT_WEAPON_MATERIAL), Localization.Get(LocalizationTag.UI_MENU_OK), null);
			return;
		}
		if (PlayerBaseInformationManager.Instance.gold < GetPrice())
		{
			UIMessageBox.showAddGold();
			return;
		}

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("target", _target.uid);
		data.Add("materials", _materials.ConvertAll(x => x.uid).ToArray());
		UIInventory.Instance.CheckSaveEquipAndSendData(PacketInfo.levelup_item, data);
	}

	public int GetPrice()
	{
		if (_target == null)
		{
			return 0;
		}
		return WeaponLevelupContainer.Instance.GetLevelupPrice(_target.exp) * _materials.Count;
	}

	int getResultExp()
	{
		if (_target == null)
		{
			return 0;
		}
		int exp = _target.exp;
		foreach (InventoryGameItem material in _materials)
		{
			exp += EquipStoreContainer.Instance.getFeedExp(material.currentType, material.grade);
		}
		return Mathf.Min(exp, WeaponLevelupContainer.Instance.GetExp(getLevelMax()));
	}

	int getLevel(int exp)
	{
		return Mathf.Min(WeaponLevelupContainer.Instance.GetLevel(exp), getLevelMax());
	}

	int getLevelMax()
	{
		return EquipStoreContainer.Instance.getLevelupMax(_target.currentType, _target.grade);
	}

	void updateUI()
	{
		targetIcon.UpdateIcon(_target);
		for (int i = 0; i < materialIcons.Length; ++i)
		{
			materialIcons[i].UpdateIcon(i < _materials.Count ? _materials[i] : null);
		}

		int price = GetPrice();
		int resultExp = getResultExp();
		bool enoughGold = PlayerBaseInformationManager.Instance.gold >= price;

		levelLabel.text = _target != null ? string.Format("Lv.{0} > Lv.{1} / {2}", getLevel(_target.exp), getLevel(resultExp), getLevelMax()) : string.Empty;
		expLabel.text = _target != null ? string.Format("{0} > {1}", CartonUnityHelper.SeperatedPointString(_target.exp), CartonUnityHelper.SeperatedPointString(resultExp)) : string.Empty;
		priceLabel.text = CartonUnityHelper.SeperatedPointString(price);
		priceLabel.color = enoughGold ? _priceLabelColor : new Color(1f, 0f, 0f);
	}
}
