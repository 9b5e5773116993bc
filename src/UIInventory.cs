using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NetworkModule;

// The equipment panel: the weapon and artifact slots and the storage (the items that are not equipped).
// Equipping changes PlayerBaseInformationManager's slot lists at once; save_user sends them to the server
// when the equipment panels are left (SendDataSaveUserEquip) or before a packet that needs them (CheckSaveEquipAndSendData).
public class UIInventory : MonoBehaviour
{
	public class Storage
	{
		public List<InventoryGameItem> items = new List<InventoryGameItem>();	// the items not equipped, in the arrange order
		public int selectedUid = 0;

		public int maxItemCount
		{
			get { return PlayerBaseInformationManager.Instance.inventoryMaxCount; }
		}
	}

	public UIEquipmentIcon[] weaponSlotIcons;
	public UIEquipmentIcon[] artifactSlotIcons;
	public GameObject[] artifactSlotLocks;		// shown on a sealed slot: its UIOnClickShowMessageBox buys it
	public GameObject storageItemPrefab;		// an item of the storage list (UIEquipmentIcon, UIOnPressShowTooltip)
	public UIGrid storageGrid;
	public UILabel storageCountLabel;

	public Storage storage = new Storage();

	private InventoryItemComparer.ArrangeOption _arrangeOption = InventoryItemComparer.ArrangeOption.grade;
	private List<GameObject> _storageObjects = new List<GameObject>();

	// the equipment as the server has it
	private int[] _savedWeapons;
	private int[] _savedArtifacts;

	private static UIInventory instance;
	public static UIInventory Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;

		addSlotClick(weaponSlotIcons);
		addSlotClick(artifactSlotIcons);
	}

	void OnDestroy()
	{
		instance = null;
	}

	void addSlotClick(UIEquipmentIcon[] icons)
	{
		foreach (UIEquipmentIcon icon in icons)
		{
			// getButton adds a UIButton when missing so the slot can be clicked.
			EventDelegate.Add(getButton(icon.gameObject).onClick, OnEquipSlotClick);
		}
	}

	UIButton getButton(GameObject target)
	{
		UIButton button = target.GetComponent<UIButton>();
		if (button == null)
		{
			button = target.AddComponent<UIButton>();
		}
		return button;
	}

	#region Items

	public InventoryBaseItem GetBaseItem(int index)
	{
		ItemElement element;
		if (!ItemContainer.Instance._itemTable.TryGetValue(index, out element))
		{
			return null;
		}
		InventoryBaseItem baseItem = new InventoryBaseItem();
		baseItem.name = Localization.Get(element._name);
		return baseItem;
	}

	// an item of the storage (not equipped)
	public InventoryGameItem GetInventoryItemByUid(int uid)
	{
		// 0 (empty) and -1 (sealed) never find an item.
		if (uid <= 0 || isEquiped(uid))
		{
			return null;
		}
		return findItem(uid);
	}

	// an equipped item
	public InventoryGameItem GetEquipmentItemByUid(int uid)
	{
		if (uid <= 0 || !isEquiped(uid))
		{
			return null;
		}
		return findItem(uid);
	}

	public InventoryGameItem GetStorageSelectedItem()
	{
		return GetInventoryItemByUid(storage.selectedUid);
	}

	// every kept item takes a slot of the inventory, equipped or not
	public bool HasEmptyInventorySlot(int count)
	{
		PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
		// 48 items, max 50, count 3 gives false.
		return info.inventoryList.Count + count <= info.inventoryMaxCount;
	}

	InventoryGameItem findItem(int uid)
	{
		return PlayerBaseInformationManager.Instance.inventoryList.Find(x => x.uid == uid);
	}

	bool isEquiped(int uid)
	{
		PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
		return info.weaponList.Contains(uid) || info.artifactList.Contains(uid);
	}

	#endregion

	#region Equipment

	// the slot list of the type, one entry a slot (missing weapon slots are empty, missing artifact slots sealed)
	List<int> getSlots(ItemType type)
	{
		bool weapon = type == ItemType.weapon;
		List<int> slots = weapon ? PlayerBaseInformationManager.Instance.weaponList : PlayerBaseInformationManager.Instance.artifactList;
		// Pads PlayerBaseInformationManager's own list in place: weapons with 0 (empty), artifacts
		// with -1 (sealed).
		while (slots.Count < (weapon ? Constants.WEAPON_SLOT_COUNT : Constants.ARTIFACT_SLOT_COUNT))
		{
			slots.Add(weapon ? 0 : -1);
		}
		return slots;
	}

	// weapon slots are always open; an artifact slot must be bought (not sealed) and needs its user level
	public bool CanUseSlot(ItemType type, int slot)
	{
		switch (type)
		{
			case ItemType.weapon:
				return slot >= 0 && slot < Constants.WEAPON_SLOT_COUNT;
			case ItemType.artifact:
				// getSlots pads first, so any slot below ARTIFACT_SLOT_COUNT can be indexed.
				if (slot < 0 || slot >= Constants.ARTIFACT_SLOT_COUNT || getSlots(type)[slot] < 0)
				{
					return false;
				}
				int userLevel = ExpContainer.Instance.GetUserLevel(PlayerBaseInformationManager.Instance.exp);
				return userLevel >= Constants.USERLEVEL_USE_ARTIFACTSLOT[slot];
			default:
				return false;
		}
	}

	public void EquipItem(InventoryGameItem item, int slot)
	{
		// Only an item in storage can be equipped; an equipped item is refused.
		if (item == null || GetInventoryItemByUid(item.uid) == null)
		{
			return;
		}
		if (!CanUseSlot(item.currentType, slot))
		{
			UIMessageBox.showOk(Localization.Get(LocalizationTag.SERVER_MESSAGE_20033), Localization.Get(LocalizationTag.UI_MENU_OK), null);
			return;
		}

		// Overwrites the slot; the item it held becomes unequipped and so shows in storage.
		getSlots(item.currentType)[slot] = item.uid;
		storage.selectedUid = 0;
		Refresh(false);

		if (UIPanelOpenManager.getPanelOpenState() == UIPanelOpenManager.panelOpenState.equipmentSlotSelect)
		{
			UIPanelOpenManager.moveBack();
		}
		if (UIPlayerStatus.Instance != null)
		{
			UIPlayerStatus.Instance.UpdateCharacterStatus();
		}
	}

	// the best weapons into the weapon slots, the best artifacts into the usable artifact slots:
	// higher grade first, then higher level (exp), then the older item (lower uid)
	public void EquipItemAutoSetting()
	{
		fillSlots(ItemType.weapon, Constants.WEAPON_SLOT_COUNT);
		fillSlots(ItemType.artifact, Constants.ARTIFACT_SLOT_COUNT);
		storage.selectedUid = 0;
		Refresh(false);
	}

	void fillSlots(ItemType type, int slotCount)
	{
		// Includes equipped items, so every item of the type is ranked; unusable slots keep what
		// they hold.
		List<InventoryGameItem> items = PlayerBaseInformationManager.Instance.inventoryList.FindAll(x => x.currentType == type);
		items.Sort(compareBest);

		List<int> slots = getSlots(type);
		int next = 0;
		for (int i = 0; i < slotCount; ++i)
		{
			if (!CanUseSlot(type, i))
			{
				continue;
			}
			// A usable slot left without an item becomes empty.
			slots[i] = next < items.Count ? items[next++].uid : 0;
		}
	}

	/// <summary>
	/// Equal grade and exp: uid 5 comes before uid 9.
	/// </summary>
	static int compareBest(InventoryGameItem a, InventoryGameItem b)
	{
		if (a.grade != b.grade)
		{
			return b.grade.CompareTo(a.grade);
		}
		if (a.exp != b.exp)
		{
			return b.exp.CompareTo(a.exp);
		}
		return a.uid.CompareTo(b.uid);
	}

	// the item shown in the item menu
	public void UnequipItem()
	{
		int uid = UIInventoryItemMenu.Instance != null ? UIInventoryItemMenu.Instance.selectedItemUid : 0;
		unequip(uid);
		Refresh(false);
	}

	public void UnequipItemAll(bool refresh)
	{
		// Copied with ToArray because unequip writes into the same lists.
		foreach (int uid in getSlots(ItemType.weapon).ToArray())
		{
			unequip(uid);
		}
		foreach (int uid in getSlots(ItemType.artifact).ToArray())
		{
			unequip(uid);
		}
		if (refresh)
		{
			Refresh(false);
		}
	}

	// its slot becomes empty (a sealed artifact slot stays sealed)
	void unequip(int uid)
	{
		foreach (List<int> slots in new List<int>[] { getSlots(ItemType.weapon), getSlots(ItemType.artifact) })
		{
			// Only uids above 0, so empty and sealed slots are untouched; IndexOf clears the first
			// match in each list.
			int slot = uid > 0 ? slots.IndexOf(uid) : -1;
			if (slot >= 0)
			{
				slots[slot] = 0;
			}
		}
	}

	// a click on a slot: while a slot is being chosen, equips the storage's selected item there; else shows the equipped item
	public void OnEquipSlotClick()
	{
		if (UIButton.current == null)
		{
			return;
		}
		ItemType type = ItemType.weapon;
		int slot = findSlot(weaponSlotIcons, UIButton.current.gameObject);
		if (slot < 0)
		{
			type = ItemType.artifact;
			slot = findSlot(artifactSlotIcons, UIButton.current.gameObject);
		}
		if (slot < 0 || slot >= getSlots(type).Count || getSlots(type)[slot] < 0)
		{
			// a sealed artifact slot is bought through its lock
			return;
		}

		if (UIEquipSlotSelect.Instance != null && UIEquipSlotSelect.Instance.IsSelecting(type))
		{
			EquipItem(GetStorageSelectedItem(), slot);
			return;
		}

		InventoryGameItem item = GetEquipmentItemByUid(getSlots(type)[slot]);
		if (item != null && UIInventoryItemMenu.Instance != null)
		{
			UIInventoryItemMenu.Instance.Show(UIInventoryItemMenu.showType.unequip, item);
		}
	}

	int findSlot(UIEquipmentIcon[] icons, GameObject clicked)
	{
		for (int i = 0; i < icons.Length; ++i)
		{
			if (icons[i].gameObject == clicked)
			{
				return i;
			}
		}
		return -1;
	}

	#endregion

	#region UI

	// initialize: the lobby is entered, the equipment is as the server has it
	public void Refresh(bool initialize)
	{
		nameItems(PlayerBaseInformationManager.Instance.inventoryList);
		List<int> weapons = getSlots(ItemType.weapon);
		List<int> artifacts = getSlots(ItemType.artifact);

		if (initialize)
		{
			storage.selectedUid = 0;
			keepSavedEquip();
		}

		updateSlotIcons(weaponSlotIcons, weapons);
		updateSlotIcons(artifactSlotIcons, artifacts);
		// The lock shows on each negative (sealed) slot.
		for (int i = 0; i < artifactSlotLocks.Length && i < artifacts.Count; ++i)
		{
			NGUITools.SetActive(artifactSlotLocks[i], artifacts[i] < 0);
		}
		UpdateStorageUI(_arrangeOption);
	}

	public void UpdateStorageUI(InventoryItemComparer.ArrangeOption option)
	{
		_arrangeOption = option;

		// Rebuilt from the inventory each time: every item not in a slot.
		storage.items = PlayerBaseInformationManager.Instance.inventoryList.FindAll(x => !isEquiped(x.uid));
		storage.items.Sort(new InventoryItemComparer(option));

		// Counts equipped items too, as HasEmptyInventorySlot does.
		storageCountLabel.text = string.Format("{0} / {1}", PlayerBaseInformationManager.Instance.inventoryList.Count, storage.maxItemCount);

		// Runs over the longer list: extra objects are hidden, missing ones created, the rest
		// reused.
		for (int i = 0; i < storage.items.Count || i < _storageObjects.Count; ++i)
		{
			if (i >= storage.items.Count)
			{
				NGUITools.SetActive(_storageObjects[i], false);
				continue;
			}
			if (i >= _storageObjects.Count)
			{
				GameObject storageObject = NGUITools.AddChild(storageGrid.gameObject, storageItemPrefab);
				// i 7 gives "StorageItem007".
				storageObject.name = string.Format("StorageItem{0:000}", i);
				EventDelegate.Add(getButton(storageObject).onClick, OnStorageItemClick);
				_storageObjects.Add(storageObject);
			}
			NGUITools.SetActive(_storageObjects[i], true);
			updateStorageObject(_storageObjects[i], storage.items[i]);
		}
		storageGrid.Reposition();
	}

	void updateStorageObject(GameObject storageObject, InventoryGameItem item)
	{
		storageObject.GetComponent<UIEquipmentIcon>().UpdateIcon(item);
		storageObject.GetComponent<UIOnPressShowTooltip>().item = item;
	}

	void updateSlotIcons(UIEquipmentIcon[] icons, List<int> slots)
	{
		for (int i = 0; i < icons.Length && i < slots.Count; ++i)
		{
			icons[i].UpdateIcon(GetEquipmentItemByUid(slots[i]));
		}
	}

	// a click on an item of the storage: the open panel takes it (level-up, compound, selling), else its menu is shown
	public void OnStorageItemClick()
	{
		// Object i always shows storage.items[i], so the object's index is the item's index.
		int position = UIButton.current != null ? _storageObjects.IndexOf(UIButton.current.gameObject) : -1;
		if (position < 0 || position >= storage.items.Count)
		{
			return;
		}
		InventoryGameItem item = storage.items[position];

		switch (UIPanelOpenManager.getPanelOpenState())
		{
			case UIPanelOpenManager.panelOpenState.equipmentWeaponLevelup:
				if (UIInventoryWeaponLevelup.Instance != null)
				{
					UIInventoryWeaponLevelup.Instance.UpdateItemIcon(item, false);
				}
				break;
			case UIPanelOpenManager.panelOpenState.equipmentWeaponCompound:
				if (UIInventoryWeaponCompound.Instance != null)
				{
					UIInventoryWeaponCompound.Instance.UpdateItemIcon(item);
				}
				break;
			case UIPanelOpenManager.panelOpenState.equipmentSelling:
				if (UIInventorySelling.Instance != null)
				{
					UIInventorySelling.Instance.UpdateItemIcon(item);
				}
				break;
			default:
				storage.selectedUid = item.uid;
				if (UIInventoryItemMenu.Instance != null)
				{
					UIInventoryItemMenu.Instance.Show(UIInventoryItemMenu.showType.equip, item);
				}
				break;
		}
	}

	// items that came without their base item get it, for their names
	void nameItems(List<InventoryGameItem> items)
	{
		for (int i = 0; i < items.Count; ++i)
		{
			InventoryGameItem item = items[i];
			if (!string.IsNullOrEmpty(item.name))
			{
				continue;
			}
			// Replaces the list entry; exp is copied after because the constructor does not take
			// it.
			items[i] = new InventoryGameItem(GetBaseItem(item.index), item.currentType, item.uid, item.index, item.grade, item.amount);
			items[i].exp = item.exp;
		}
	}

	#endregion

	#region Save

	void keepSavedEquip()
	{
		_savedWeapons = PlayerBaseInformationManager.Instance.weaponList.ToArray();
		_savedArtifacts = PlayerBaseInformationManager.Instance.artifactList.ToArray();
	}

	// only the equipped uids count: a slot opened by buy_equip_slot is no change to save
	bool isEquipChanged()
	{
		// Before the first Refresh(true), nothing counts as changed.
		if (_savedWeapons == null || _savedArtifacts == null)
		{
			return false;
		}
		return !sameEquip(_savedWeapons, PlayerBaseInformationManager.Instance.weaponList)
			|| !sameEquip(_savedArtifacts, PlayerBaseInformationManager.Instance.artifactList);
	}

	bool sameEquip(int[] saved, List<int> slots)
	{
		for (int i = 0; i < saved.Length || i < slots.Count; ++i)
		{
			// An entry missing on one side counts as empty.
			int before = i < saved.Length ? saved[i] : 0;
			int now = i < slots.Count ? slots[i] : 0;
			// Max with 0 makes sealed (-1) and empty (0) equal: saved -1, now 0 after buying the
			// slot is no change.
			if (Mathf.Max(before, 0) != Mathf.Max(now, 0))
			{
				return false;
			}
		}
		return true;
	}

	// true: the equipment changed and save_user is on its way; the panel move waits for it (UIPanelOpenManager's "save_user")
	public bool SendDataSaveUserEquip()
	{
		if (!isEquipChanged())
		{
			return false;
		}
		StartCoroutine(sendDataSaveUserEquip(PacketInfo.none, null));
		return true;
	}

	// packet goes after save_user when the equipment changed, at once otherwise
	public void CheckSaveEquipAndSendData(PacketInfo packet, Dictionary<string, object> data)
	{
		if (isEquipChanged())
		{
			StartCoroutine(sendDataSaveUserEquip(packet, data));
		}
		else
		{
			StartCoroutine(sendDataAndRefresh(packet, data));
		}
	}

	IEnumerator sendDataSaveUserEquip(PacketInfo nextPacket, Dictionary<string, object> nextData)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("weapon_slots", PlayerBaseInformationManager.Instance.weaponList.ToArray());
		data.Add("artifact_slots", PlayerBaseInformationManager.Instance.artifactList.ToArray());
		// Taken before the send, so checks during it compare against what is being sent.
		keepSavedEquip();

		yield return StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.save_user, data, true));

		if (nextPacket == PacketInfo.none)
		{
			// With no follow-up packet, the panel move waiting on "save_user" goes on.
			UIPanelOpenManager.moveNext("save_user");
		}
		else
		{
			yield return StartCoroutine(sendDataAndRefresh(nextPacket, nextData));
		}
	}

	// the reply may change the inventory size or the artifact slots
	IEnumerator sendDataAndRefresh(PacketInfo packet, Dictionary<string, object> data)
	{
		yield return StartCoroutine(NetworkManager.Instance.sendData(packet, data, true));
		Refresh(false);
	}

	#endregion
}
