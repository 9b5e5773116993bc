/*
 * Put on a clickable object, OnClick first runs cleanup tied to the panel-state change toward
 * NextPanelOpenState and then asks UIPanelOpenManager to open or toggle the target panels. Leaving
 * the equipment group may first send a user equip save and hand the click to SaveNext. Leaving the
 * option or pause panel saves UIOption settings through KeepData. Other branches clear inventory
 * sub-panels, move slot selection back or refresh the quest counter.
 */
using UnityEngine;

//onClick으로 패널 open
public class UIPanelOpen : MonoBehaviour {

	/// <summary>
	/// When set, clickJustOpenClose is used, with doClose, instead of clickOpen.
	/// </summary>
	public bool justOpenClose;
	public bool doClose;
	public bool keepPreBackTo;

	public UIPanel[] targets;
	public UIPanelOpen backTo;

	public UIPanelOpenManager.panelOpenState NextPanelOpenState = UIPanelOpenManager.panelOpenState.none;

	UIOption _uiOption;

	/// <summary>
	/// Equipment panel states checked together for the equip save in OnClick.
	/// </summary>
	private UIPanelOpenManager.panelOpenState[] _equipMgtGroup = new UIPanelOpenManager.panelOpenState[]{
		UIPanelOpenManager.panelOpenState.equipment, 
		UIPanelOpenManager.panelOpenState.equipmentItemMenu, 
		UIPanelOpenManager.panelOpenState.equipmentSlotSelect};

	private void Awake() {
		// Looked up once; it may be null when the scene has no UIOption, and OnClick checks for
		// that.
		_uiOption = FindObjectOfType<UIOption>();
	}

	public void OnClick() {//메인 메뉴와 퀘스트간의 전환 관련
 		if(UIPanelOpenManager.isPanelOpenStateChanging(_equipMgtGroup, NextPanelOpenState)) {
			// When a save request is sent, this component is handed to SaveNext with "save_user"
			// and OnClick returns before any panel opens.
			if(UIInventory.Instance != null && UIInventory.Instance.SendDataSaveUserEquip()) {
				UIPanelOpenManager.SaveNext("save_user", this);
				return;
			}
 		} else if(UIPanelOpenManager.isPanelOpenStateChanging(UIPanelOpenManager.panelOpenState.quest, NextPanelOpenState)) {
			var lobbyScene = FindObjectOfType(typeof(LobbyScene)) as LobbyScene;
			if(lobbyScene != null && lobbyScene.questCountViewer != null) {
				lobbyScene.questCountViewer.UpdateCountUI(CartonUnityHelper.HasRewardReadyQuest(), string.Empty);
			}
		} else if(UIPanelOpenManager.isPanelOpenStateChanging(UIPanelOpenManager.panelOpenState.equipmentWeaponLevelup, NextPanelOpenState)) {
			if(UIInventoryWeaponLevelup.Instance != null) {
				UIInventoryWeaponLevelup.Instance.Clear();
			}
		} else if(UIPanelOpenManager.isPanelOpenStateChanging(UIPanelOpenManager.panelOpenState.equipmentWeaponCompound, NextPanelOpenState)) {
			if(UIInventoryWeaponCompound.Instance != null) {
				UIInventoryWeaponCompound.Instance.Clear();
			}
		} else if(UIPanelOpenManager.isPanelOpenStateChanging(UIPanelOpenManager.panelOpenState.equipmentSelling, NextPanelOpenState)) {
			if(UIInventorySelling.Instance != null) {
				UIInventorySelling.Instance.Clear();
			}
		} else if(UIPanelOpenManager.isPanelOpenStateChanging(UIPanelOpenManager.panelOpenState.option, NextPanelOpenState) ||
				UIPanelOpenManager.isPanelOpenStateChanging(UIPanelOpenManager.panelOpenState.inGamePause, NextPanelOpenState)) {
			if(_uiOption != null) {
				_uiOption.KeepData();
			}
		} else if(UIPanelOpenManager.isPanelOpenStateChanging(UIPanelOpenManager.panelOpenState.equipmentSlotSelect, NextPanelOpenState)) {
			if(UIEquipSlotSelect.Instance != null) {
				UIEquipSlotSelect.Instance.MoveBack();
			}
		}

		//퀘스트 북마크 삭제
		if(UIPanelOpenManager.isPanelOpenStateChanging(
			NextPanelOpenState, UIPanelOpenManager.panelOpenState.quest, true)) {
			// This check is outside the else-if chain above, so it also runs when one of those
			// branches matched; it clears the quest counter display.
			var lobbyScene = FindObjectOfType(typeof(LobbyScene)) as LobbyScene;
			if(lobbyScene != null && lobbyScene.questCountViewer != null) {
				lobbyScene.questCountViewer.UpdateCountUI(false, string.Empty);
			}
		}

		// clickOpen also receives this object's GameObject, while clickJustOpenClose takes doClose
		// instead.
		if(!justOpenClose) {
			UIPanelOpenManager.clickOpen(this.gameObject, targets, backTo, NextPanelOpenState, keepPreBackTo);
		} else {
			UIPanelOpenManager.clickJustOpenClose(targets, backTo, NextPanelOpenState, doClose, keepPreBackTo);	
		}
	}
}
