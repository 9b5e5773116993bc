using UnityEngine;

// The menu of an item clicked in the storage (equip), in an equipment slot (unequip) or in the catalogue:
// the weapon card or the common view of the item, and the buttons that fit it.
public class UIInventoryItemMenu : MonoBehaviour
{
	public enum showType
	{
		equip,
		unequip,
		catalogue,
	}

	public UIPanelOpen panelOpen;		// opens the menu over the equipment panels (equipmentItemMenu), backTo the equipment
	public UIInventoryItemMenuBase weaponMenu;
	public UIInventoryItemMenuBase commonMenu;
	public UIInventoryItemMenuShowButton showButton;

	public int selectedItemUid = 0;

	private bool _isShow = false;

	private static UIInventoryItemMenu instance;
	public static UIInventoryItemMenu Instance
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

	public bool IsShow()
	{
		return _isShow && UIPanelOpenManager.getPanelOpenState() == UIPanelOpenManager.panelOpenState.equipmentItemMenu;
	}

	public void Show(showType type, InventoryGameItem item)
	{
		if (item == null)
		{
			return;
		}

		selectedItemUid = item.uid;

		bool isWeapon = item.currentType == ItemType.weapon;
		weaponMenu.ShowToolTip(isWeapon, isWeapon ? item : null);
		commonMenu.ShowToolTip(!isWeapon, isWeapon ? null : item);
		showButton.Show(type, item);
		panelOpen.OnClick();
		_isShow = true;
	}

	public void Hide()
	{
		if (!_isShow)
		{
			return;
		}
		_isShow = false;

		weaponMenu.ShowToolTip(false);
		commonMenu.ShowToolTip(false);

		if (UIPanelOpenManager.getPanelOpenState() == UIPanelOpenManager.panelOpenState.equipmentItemMenu)
		{
			UIPanelOpenManager.moveBack();
		}
	}

	public bool CheckAndHide()
	{
		if (!IsShow())
		{
			return false;
		}
		Hide();
		return true;
	}
}
