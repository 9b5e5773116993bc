using UnityEngine;

// Choosing the slot for the storage item to equip: the slots that can take its type are marked,
// a click on one of them (UIInventory) equips the item there.
public class UIEquipSlotSelect : MonoBehaviour
{
	public UIPanelOpen panelOpen;			// opens the slot choice (equipmentSlotSelect), backTo the equipment
	public GameObject[] weaponSlotMarkers;
	public GameObject[] artifactSlotMarkers;

	private ItemType _selectType = ItemType.none;

	private static UIEquipSlotSelect instance;
	public static UIEquipSlotSelect Instance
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

	public bool IsSelecting(ItemType type)
	{
		return _selectType != ItemType.none && _selectType == type;
	}

	public void SetEquipSlotSelectEnable(bool enable, ItemType type)
	{
		if (enable && type != ItemType.weapon && type != ItemType.artifact)
		{
			return;
		}
		_selectType = enable ? type : ItemType.none;

		updateMarkers(weaponSlotMarkers, ItemType.weapon);
		updateMarkers(artifactSlotMarkers, ItemType.artifact);

		if (enable)
		{
			panelOpen.OnClick();
		}
	}

	// leaving the slot choice
	public void MoveBack()
	{
		SetEquipSlotSelectEnable(false, ItemType.none);
	}

	void updateMarkers(GameObject[] markers, ItemType type)
	{
		for (int i = 0; i < markers.Length; ++i)
		{
			bool show = _selectType == type && UIInventory.Instance != null && UIInventory.Instance.CanUseSlot(type, i);
			NGUITools.SetActive(markers[i], show);
		}
	}
}
