/*
 * Holds the player's game, option and account values in one lazily created instance, keyed by the
 * names of PlayerStatus members, and persists them to PlayerPrefs. initialize creates a null slot
 * for each member below COUNT, fills option and in-game defaults, and marks every known character
 * as not owned. setValue writes only existing slots and marks the data dirty, and SaveData checks
 * that flag before serializing. LoadData merges a stored dictionary over these defaults once,
 * limiting deserialized types through SaveDataBinder. The class also tracks the characters used
 * for continue plays and orders candidates with ContinueCharComparer.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using System.Collections.Generic;

public class PlayerStatusManager 
{
	public enum PlayerStatus
	{
		soulCount,
		burstGage,
		superBurstGage,
		superBurstCount,
		gameScore,					// float[3], 스테이지별 점수.
		gameGold,
		gameBonusRate,				// %를 나타냄.
		gameNpcKill,				// 적의 전체 kill 수 측정
		gameCurrentHp,
		gameBuffPowerGage,
		gameBuffRevivalCount,
		gameNpcHitCombo,			// hitting combo 증가량 증가
		gameNpcBulletExplosionCount,
		gameNpcMaxHitCombo,			// 스코어에 표시되는 맥스 hit combo
		gameNpcMaxKill,				// 스코어에 표시되는 맥스 kill 수		
		gameComboChance,
		gameTotalScore,
		charAbilityRevivalCount,
		charAbilityComboChance,
		optionPlayerMoveWeightUI,	// UI 표현만위한..
		optionBgmVolumeUI,
		optionSfxVolumeUI,
		optionButtonSelectionUI,
		optionLanguageSelectionUI,
		optionUseSuperBurstByDoubleTapUI,	// double tap을 통한 슈퍼버스터 발동
		sceneLobbyLoadState,			// lobby 판단용
		userId,
		facebookLinkedUserId,			// 페이스북 연동 표시	
		characterId,				// 선택한 car 번호.
		lobbySelectedCharId,		// 로비에서 선택된 캐릭터
		freePlayCharId,				// 자유전투 모드 선택된 캐릭
		gameStageClearState,			// stage 클리어 여부
		rewardGold,
		rewardExp,
		rewardTotalScore,
		uniqueId,							// 유일한 ID. 만약 디바이스 초기화 등이 발생하면 초기값인 0으로 세팅된다.
		publicKey,
		termsAndConditionsOk,			// 이용약관에 동의를 했는지 체크.
		attendanceDay,					// 로그인 출석 일수.
		afterTutorialScene,
		firstTutorialScene,
		lastLoginTime,
		lastLocalNoticeTime,
		specialStageResult,					// 자유전투의 스테이지 클리어 여부(true:성공, false:실패)
		COUNT
	}

	private const string saveDataKeyName = "SaveData";

	/// <summary>
	/// Keys are PlayerStatus names as strings, which lets the stored data in LoadData be matched by
	/// name.
	/// </summary>
	private Dictionary<string, object> _playerStatus;
	public bool[] purchasedLobbyItems = new bool[5];
	public int randomLobbyItemIndex = -1;
	public bool canUseOneTimeLobbyItem = true;
	public int usedGoldToBuyLobbyItem;			// 대표 구매한 로비 아이템에 사용된 골드
	public Dictionary<int, bool> lobbyCharacterBuyStates;	// 구입 캐릭 id, 캐릭터 소유 여부

	private static PlayerStatusManager instance;

	public bool IsFirstLobbyCharSetting = true;//로비에서 첫번째 캐릭터를 고르는건지 확인하는 변수

	public bool applyLobbyItemFaithPotionFlag;	// 부활 젬 사용 플래그
	public List<int> usedContiueCharList = new List<int>();		// 이어하기 시 사용된 char id // 첫캐 id 들어감.

	private bool loadDataFlag;//데이터 불러오기를 한번만 했는지 체크
	/// <summary>
	/// Set by setValue and cleared by SaveData, so saving is skipped when nothing has changed.
	/// </summary>
	private bool saveDataDirtyFlag;

	ContinueCharComparer _continueCharComparer;		// singleton 으로 쓰기전까지 멤버 변수로.

	#region PROPERTIES

	public static PlayerStatusManager Instance {
		
		get {
			if(instance == null) {
				instance = new PlayerStatusManager();
				instance.initialize();
			}
			
			return instance;
		}
	}

	#endregion

	#region MAIN_METHODS

	/// <summary>
	/// Clears per-run values along with the continue and lobby-item run state; initialize also
	/// calls it, so these are the defaults of a fresh instance.
	/// </summary>
	public void ResetSavedInGameData() {
		setValue(PlayerStatusManager.PlayerStatus.soulCount, 0);
		setValue(PlayerStatusManager.PlayerStatus.burstGage, 0f);
		setValue(PlayerStatusManager.PlayerStatus.superBurstGage, 0f);
		setValue(PlayerStatusManager.PlayerStatus.superBurstCount, 0);
		setValue(PlayerStatusManager.PlayerStatus.gameScore, new float[3]);
		setValue(PlayerStatusManager.PlayerStatus.gameGold, 0);
		setValue(PlayerStatusManager.PlayerStatus.gameNpcKill, 0);
		setValue(PlayerStatusManager.PlayerStatus.gameCurrentHp, 0f);
		setValue(PlayerStatusManager.PlayerStatus.gameBuffPowerGage, 0);
		setValue(PlayerStatusManager.PlayerStatus.gameBuffRevivalCount, -1);
		setValue(PlayerStatusManager.PlayerStatus.gameNpcHitCombo, 0);
		setValue(PlayerStatusManager.PlayerStatus.gameNpcBulletExplosionCount, 0);
		setValue(PlayerStatusManager.PlayerStatus.gameNpcMaxHitCombo, 0);
		setValue(PlayerStatusManager.PlayerStatus.gameNpcMaxKill, 0);
		setValue(PlayerStatusManager.PlayerStatus.gameComboChance, -1);
		setValue(PlayerStatusManager.PlayerStatus.gameTotalScore, 0);
		setValue(PlayerStatusManager.PlayerStatus.charAbilityRevivalCount, -1);
		setValue(PlayerStatusManager.PlayerStatus.charAbilityComboChance, -1);
		setValue(PlayerStatusManager.PlayerStatus.gameStageClearState, StageClearState.none);
		setValue(PlayerStatusManager.PlayerStatus.rewardGold, 0);
		setValue(PlayerStatusManager.PlayerStatus.rewardExp, 0);
		setValue(PlayerStatusManager.PlayerStatus.rewardTotalScore, 0);

		setValue(PlayerStatusManager.PlayerStatus.specialStageResult, false);

		usedContiueCharList.Clear();
		usedGoldToBuyLobbyItem = 0;
		randomLobbyItemIndex = -1;
		canUseOneTimeLobbyItem = true;
	}
	
	public void ResetSavedInGameDataForContinueGame() {
		setValue(PlayerStatusManager.PlayerStatus.charAbilityRevivalCount, -1);
		setValue(PlayerStatusManager.PlayerStatus.charAbilityComboChance, -1);
	}
	
	public void CheckRewardScore() {
		int soulCount = getValue<int>(PlayerStatusManager.PlayerStatus.soulCount);
		int soulCountRate = 100;
		int scoreFromSoulCount =  soulCount * soulCountRate;
		int sumScoreTotalPerStage =  0;
		
		var scoreObj = getValue<object>(PlayerStatusManager.PlayerStatus.gameScore);
		// The as-cast leaves the stage scores out, adding 0, when gameScore holds anything other
		// than a float array.
		var scorePerStage = scoreObj as float[];
		if(scorePerStage != null) {
			foreach(float cur in scorePerStage) {
				sumScoreTotalPerStage += Mathf.FloorToInt(cur);
			}
		}

		int totalScore = sumScoreTotalPerStage + scoreFromSoulCount;
		float totalScoreRate = getValue<float>(PlayerStatusManager.PlayerStatus.gameBonusRate);
		// The bonus is truncated after dividing by 100. Example: 3 souls give 300, stage scores
		// 100.7, 200.2 and 0 floor to 300, and a rate of 10 adds 60 to the 600, storing 660.
		int totalScoreFromBonusRate = (int)((totalScore * totalScoreRate) / 100);		

		totalScore += totalScoreFromBonusRate;
		setValue(PlayerStatusManager.PlayerStatus.gameTotalScore, totalScore);
	}

	public T getValue<T>(PlayerStatus type) {
		System.Object value = null;
		T v = default(T);

		value = getPlayerStatusValue(type);
		// Missing keys and unset slots both return default(T), so a 0, false or null result cannot
		// be told apart from a stored one.
		if(value == null) {
			return default(T);
		}
		
		try{
			// The cast unboxes, so it succeeds only for the exact stored type; a boxed int read
			// with getValue<float> throws here and yields 0f.
			v = (T)value;	
		} catch {
			return default(T);
		}
		
		return v;
	}

	private object getPlayerStatusValue(PlayerStatus type) {
		
		System.Object value = null;
		if(!_playerStatus.TryGetValue(type.ToString(), out value)) {
			return null;
		}
		
		return value;
	}
	
	public void setValue(PlayerStatus type, object value) {
		// Unknown keys are ignored, which is why initialize must create every slot before any
		// defaults are set.
		if(!_playerStatus.ContainsKey(type.ToString())) { return; }
		
		_playerStatus[type.ToString()] = value;
		saveDataDirtyFlag = true;
	}

	private void initializeValues() {
		setValue(PlayerStatus.optionPlayerMoveWeightUI, 0.5f);
		setValue(PlayerStatus.optionUseSuperBurstByDoubleTapUI, false);
		setValue(PlayerStatus.optionBgmVolumeUI, 1.0f);
		setValue(PlayerStatus.optionSfxVolumeUI, 1.0f);
		setValue(PlayerStatus.characterId, 1);
		setValue(PlayerStatus.lobbySelectedCharId, 1);
		setValue(PlayerStatus.freePlayCharId, 1);
		setValue(PlayerStatus.termsAndConditionsOk, false);
		setValue(PlayerStatus.attendanceDay, 0);
		setValue(PlayerStatus.firstTutorialScene, true);
		setValue(PlayerStatus.lastLoginTime, new System.DateTime(2015, 7, 1));
		setValue(PlayerStatus.lastLocalNoticeTime, new System.DateTime(2015, 7, 1));
	}

	public void initialize() {

		_playerStatus = new Dictionary<string, object>();
		for(int i = 0; i < (int)PlayerStatus.COUNT; ++i) {
			_playerStatus.Add(((PlayerStatus)i).ToString(), null);
		}

		initializeValues();

		ResetSavedInGameData();

		lobbyCharacterBuyStates = new Dictionary<int, bool>();
		Dictionary<int, CharacterInformation>.KeyCollection keyCol = CharacterXml.getItems().Keys;
		foreach(int key in keyCol) {
			bool isSoldOut = false;
			lobbyCharacterBuyStates.Add(key, isSoldOut);
		}
	}

	public int GetCharacterLevel(int id = 0) {

		// An id of 0 means the currently selected characterId; a level of 0 from
		// PlayerBaseInformationManager becomes level 1.
		int charId = ((id == 0) ? Instance.getValue<int>(PlayerStatusManager.PlayerStatus.characterId) : id);

		// 캐릭터 레벨 불러오기
		int level = 0;
		level = PlayerBaseInformationManager.Instance.getCharacterLevelByChararcterId(charId);
		if(level == 0) {

			// 레벨 초기값으로 세팅
			level = 1;
		}
		return level;
	}

	#endregion

	#region STORAGE

	public void SaveData() {

		if(!saveDataDirtyFlag) { return; }

		bool ignoreEmptyChecker = false;
		// Without a user name, data is saved only from the Start scene; elsewhere SaveData returns
		// with the dirty flag still set, so a later call tries again.
		if(SceneManager.getSceneName() == SceneNames.Start &&
		   string.IsNullOrEmpty(PlayerBaseInformationManager.Instance.USER_NAME)) {

			ignoreEmptyChecker = true;
		}

		if(!ignoreEmptyChecker) {
			
			if(_playerStatus == null || string.IsNullOrEmpty(PlayerBaseInformationManager.Instance.USER_NAME)) {
				return;
			}
		}
		
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream buffer = new MemoryStream();

		bf.Serialize(buffer, _playerStatus);
		PlayerPrefs.SetString(saveDataKeyName, System.Convert.ToBase64String(buffer.GetBuffer()));
		saveDataDirtyFlag = false;
	}

	public void LoadData() {
		// Loading happens once per instance until deleteAllData clears the flag, so a second call
		// never overwrites newer in-memory values.
		if(loadDataFlag) {
			return;
		}

		loadDataFlag = true;

		string value = PlayerPrefs.GetString(saveDataKeyName);
		Dictionary<string, object> loadData = null;

		if(!string.IsNullOrEmpty(value)) {
			BinaryFormatter bf = new BinaryFormatter();
			// The binder rejects any type outside its allowed set, so Deserialize throws
			// SerializationException for such data.
			bf.Binder = new SaveDataBinder();
			MemoryStream buffer = new MemoryStream(System.Convert.FromBase64String(value));
			loadData = (Dictionary<string, object>)bf.Deserialize(buffer);
		}
		
		if(loadData != null) {
			foreach(var cur in loadData) {
				
				// Stored keys with no matching PlayerStatus slot are dropped, and slots absent
				// from the stored data keep their initialized defaults.
				if(!_playerStatus.ContainsKey(cur.Key)) { continue; }
				_playerStatus[cur.Key] = cur.Value;
			}
		}

		// A saved reward or exitGame lobby state is turned back into lobby, so neither state
		// carries into a new load.
		if(getValue<LobbyScene.LoadState>(PlayerStatus.sceneLobbyLoadState) == LobbyScene.LoadState.reward ||
		   getValue<LobbyScene.LoadState>(PlayerStatus.sceneLobbyLoadState) == LobbyScene.LoadState.exitGame) {

			setValue(PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.lobby);
		}
	}
	
	public void deleteAllData() {
		// DeleteAll removes every PlayerPrefs key, not only saveDataKeyName; defaults are then
		// rebuilt and LoadData is allowed to run again.
		PlayerPrefs.DeleteAll();
		_playerStatus.Clear();
		_playerStatus = null;
		initialize();
		loadDataFlag = false;
	}

	public List<int> GetContinueCharList(out int continuableCharCnt) {

		continuableCharCnt = 0;
		List<int> list = new List<int>();

		// If no character is recorded yet, the current one becomes the first used entry, which
		// GetContinueGameCount relies on.
		if(usedContiueCharList.Count <= 0) {
			usedContiueCharList.Add(getValue<int>(PlayerStatusManager.PlayerStatus.characterId));
		}

		// 보유 캐릭터를 앞으로, 그다음 id 순으로 정렬
		List<KeyValuePair<int, bool>> sortedList = 
			new List<KeyValuePair<int, bool>>(lobbyCharacterBuyStates);

		if(_continueCharComparer == null) {
			_continueCharComparer = new ContinueCharComparer();
		}
		// Example: buy states 1 owned, 2 not, 3 owned, with 1 already used, sort to 1, 3, 2 and
		// return [3, 2] with continuableCharCnt 1.
		sortedList.Sort(_continueCharComparer);
		
		foreach(KeyValuePair<int, bool> pair in sortedList) {
			
			if(usedContiueCharList.FindIndex(x => x == pair.Key) >= 0) { continue; }

			if(pair.Value) {
				continuableCharCnt++;
			}

			list.Add(pair.Key);
		}

		return list;
	}

	public void ApplyContinueGameResult(Dictionary<string, object> resultData) {
		object charObj = null;
		// Only a present, non-null character entry switches the character and resumes play; its
		// string form must parse as an int, or int.Parse throws.
		resultData.TryGetValue("character", out charObj);
		if(charObj != null) {
			applyContinueGameCharResult(int.Parse(charObj.ToString()));
			InGameScene ingame = Object.FindObjectOfType<InGameScene>();
			
			if(ingame != null) {
				ingame.UpdateUIIngameCharIcon();
				ingame.ResumePlayerMove();
				ingame.PanelOpenIngame();
			}
			
			Time.timeScale = 1;
		}
	}

	public void CheckStageClearState(NpcGrade npcGrade) {

		StageClearState curStageState = getValue<StageClearState>(PlayerStatus.gameStageClearState);
		StageClearState targetState = curStageState;

		// The state is only ever raised to middleBoss, never lowered, and other grades leave it as
		// it is.
		if(npcGrade == NpcGrade.MiddleBoss && (int)targetState < (int)StageClearState.middleBoss) {
			targetState = StageClearState.middleBoss;
		}

		// Writing only on change avoids marking the data dirty for nothing.
		if(curStageState != targetState) {
			setValue(PlayerStatus.gameStageClearState, targetState);
		}
	}

	public int GetContinueGameCount() {

		// The first entry is the starting character, so [1] gives 0 continues and [1, 4] gives 1.
		return (usedContiueCharList.Count - 1);
	}

	private void applyContinueGameCharResult(int charId) {

		pveCharacterHp charHpCache = Object.FindObjectOfType(typeof(pveCharacterHp)) as pveCharacterHp;

		int chkIndex = usedContiueCharList.FindIndex(x => x == charId);
		// A new character has its ability counters reset, becomes characterId and is recorded
		// before the player reloads; a character already used runs DieProc on the health component
		// instead.
		if(chkIndex < 0) {

			Instance.ResetSavedInGameDataForContinueGame();
			Instance.setValue(PlayerStatus.characterId, charId);
			usedContiueCharList.Add(charId);

			// 등장 모션을 끊음
			if(charHpCache != null) {

				charHpCache.StopAllCoroutines();
			}

			pvePlayer playerCache = Object.FindObjectOfType(typeof(pvePlayer)) as pvePlayer;
			if(playerCache != null) {
				
				playerCache.Reload();
			}
		}
		else {

			if(charHpCache != null) {
				
				charHpCache.DieProc();
			}
		}
	}
	#endregion
}

public class SaveDataBinder : SerializationBinder
{
	/// <summary>
	/// Resolves the full assembly-qualified name first and falls back to the simple assembly name,
	/// then throws for any type isAllowedType rejects, including one that did not resolve.
	/// </summary>
	public override System.Type BindToType(string assemblyName, string typeName) {

		System.Type type = System.Type.GetType(typeName + ", " + assemblyName, false);
		if(type == null) {
			type = System.Type.GetType(typeName + ", " + new System.Reflection.AssemblyName(assemblyName).Name, false);
		}

		if(!isAllowedType(type)) {
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}

		return type;
	}

	private bool isAllowedType(System.Type type) {

		if(type == null) { return false; }

		// Arrays are judged by their element type, so float[] passes and a jagged array is checked
		// level by level.
		if(type.IsArray) {
			return isAllowedType(type.GetElementType());
		}

		if(type.IsEnum || type.IsPrimitive || type == typeof(string) || type == typeof(object) ||
		   type == typeof(System.DateTime) || type == typeof(decimal)) {
			return true;
		}

		// Generic collections pass only from the core library and only when each type argument
		// also passes, so Dictionary<string, object> is accepted.
		if(type.Namespace == "System.Collections.Generic" && type.Assembly == typeof(object).Assembly) {
			if(type.IsGenericType) {
				foreach(System.Type arg in type.GetGenericArguments()) {
					if(!isAllowedType(arg)) { return false; }
				}
			}
			return true;
		}

		return false;
	}
}

public class ContinueCharComparer : IComparer<KeyValuePair<int, bool>>
{
	/// <summary>
	/// Owned characters (Value true) sort before unowned ones; ties fall back to ascending id.
	/// </summary>
	public int Compare(KeyValuePair<int, bool> a, KeyValuePair<int, bool> b) {
		
		// 미정복 캐릭터 뒤로
		if(a.Value == false && b.Value == true) {
			return 1;
		}

		if(a.Value == true && b.Value == false) {
			return -1;
		}

		return idCompare(a, b);
	}

	public int idCompare(KeyValuePair<int, bool> a, KeyValuePair<int, bool> b) {
		
		if(a.Key > b.Key) {
			return 1;
		}

		if(a.Key < b.Key) {
			return -1;
		}

		return 0;
	}
}
