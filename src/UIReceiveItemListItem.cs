/*
 * Renders one received-item row. Awake creates an equipment icon under its parent.
 * UpdateInformation reads the manager's item at the given index, writes the amount label and
 * refreshes the icon through CartonUnityHelper.CheckUIEquipmentIconInformation.
 */
using UnityEngine;

public class UIReceiveItemListItem : MonoBehaviour
{
	public GameObject equipmentIconPrefab;
	public GameObject equipmentIconParent;
	public UILabel itemAmountLabel;
	public UIReceiveItemListManager manager;
	public int index = -1;
	InventoryGameItem _item = null;
	string _amount = string.Empty;
    UIEquipmentIcon uiEquipmentIcon = null;
	GameObject equipmentIcon = null;

	void Awake()
	{
		if (equipmentIconParent == null) { return; }
		equipmentIcon = NGUITools.AddChild(equipmentIconParent, equipmentIconPrefab);
		if (equipmentIcon == null) { return; }
		uiEquipmentIcon = equipmentIcon.GetComponent<UIEquipmentIcon>();
	}

	public void UpdateInformation(int newIndex)
	{
		index = newIndex;

		_item = manager != null ? manager.items[newIndex] : null;
		if (_item == null) { return; }

		if (itemAmountLabel != null)
		{
			// Weapons and artifacts show their name. Other items show "x " followed by the amount
			// from SeperatedPointString, and amounts of zero or less are shown as "x 1".
			switch (_item.currentType)
			{
				case ItemType.weapon:
				case ItemType.artifact:
					_amount = _item.name;
				break;

				default:
					_amount = string.Format("x {0}", _item.amount > 0 ? CartonUnityHelper.SeperatedPointString(_item.amount) : "1");
				break;
			}
			itemAmountLabel.text = _amount;
		}

		updateEquipmentIcon();
	}

	void updateEquipmentIcon()
	{
		UIAtlas uiAtlas = null;
		string spriteName = string.Empty;
		int grade = 0;
		string amountText = string.Empty;
		string nameText = string.Empty;

		CartonUnityHelper.CheckUIEquipmentIconInformation(
			_item,
			ref uiAtlas,
			ref spriteName,
			ref grade,
			ref amountText,
			ref nameText,
			false);

		// The name text filled in by the helper is not passed on, so the icon gets an empty name.
		if (uiEquipmentIcon != null) { uiEquipmentIcon.UpdateIcon(uiAtlas, spriteName, grade, amountText, string.Empty); }
	}
}
