/*
 * Answers whether a lobby item or the random lobby item is active in the current stage. It uses
 * purchase flags and a random item index copied from PlayerStatusManager on the first enable.
 * Free-play stages turn every item off. MaxPower and SuperBurstCapsule also need the one-time
 * flag, which markFirstEnterance clears.
 */
using UnityEngine;

public class LobbyItemManager : MonoBehaviour {
	StageLevelInfo _stageLevel;
	static LobbyItemManager instance;
	bool[] purchasedLobbyItems = null;
	int randomLobbyItemIndex;
	/// <summary>
	/// Only the first enable initializes the instance, so these values are read once.
	/// </summary>
	void OnEnable(){
		if(instance == null){
			instance = FindObjectOfType(typeof(LobbyItemManager)) as LobbyItemManager;
			if(instance.purchasedLobbyItems == null || instance.purchasedLobbyItems.Length == 0)
				instance.getPurchasedItemList();
			_stageLevel = SceneManager.getStageLevelInfo();
		}
	}

	void getPurchasedItemList(){
		// Five false flags act as the default when there is no PlayerStatusManager; otherwise its
		// array replaces them.
		purchasedLobbyItems = new bool[5];
		if(PlayerStatusManager.Instance != null){
			purchasedLobbyItems = PlayerStatusManager.Instance.purchasedLobbyItems;
			randomLobbyItemIndex = PlayerStatusManager.Instance.randomLobbyItemIndex;
		}
	}

	public static bool checkPurchaedLobbyItem(LobbyItemType type){
		return instance.checkPurchaedLobbyItemProc(type);
	}

	bool checkPurchaedLobbyItemProc(LobbyItemType type){
		bool _result = false;
		if(_stageLevel != null && _stageLevel._type == StageType.freePlay){
			return _result;
		}
		// The enum value is used directly as the index into the flag array.
		_result = purchasedLobbyItems[(int)type];
		switch(type){
		case LobbyItemType.MaxPower:
		case LobbyItemType.SuperBurstCapsule:
			if(_result 
			   && PlayerStatusManager.Instance != null
			   && !PlayerStatusManager.Instance.canUseOneTimeLobbyItem){
				_result = false;
			}
			break;
		}
		return _result;
	}
	/// <summary>
	/// Clears the one-time flag, so MaxPower and SuperBurstCapsule report false from then on.
	/// </summary>
	public static void markFirstEnterance(){
		if(PlayerStatusManager.Instance != null
		   && PlayerStatusManager.Instance.canUseOneTimeLobbyItem)
			PlayerStatusManager.Instance.canUseOneTimeLobbyItem = false;
	}

	public static bool checkPurchaedLobbyRandomItem(LobbyRandomItemType type){
		return instance.checkPurchaedLobbyRandomItemProc (type);
	}

	bool checkPurchaedLobbyRandomItemProc(LobbyRandomItemType type){
		if(_stageLevel != null && _stageLevel._type == StageType.freePlay){
			return false;
		}
		// A negative index means no random item is set; otherwise the check matches by enum value,
		// so an index of 2 is true only for the type whose value is 2.
		if(randomLobbyItemIndex < 0){//hotime is not registered
			return false;
		}
		if(randomLobbyItemIndex == (int)type){
			return true;
		}
		return false;
	}
}
