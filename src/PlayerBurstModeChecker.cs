/*
 * Keeps the player's burst and super-burst gauges and their UI in step with a
 * PlayerBurstModeCheckBase that holds the gauge logic. Static entry points forward to the scene
 * instance found in Awake and do nothing while none exists, so callers need no reference. Each
 * change follows the same order: update playerBurstCheck, persist it with SaveBurstInformation
 * where required, then animate the progress bars and refresh the count label and button. Current
 * gauge values are read from PlayerStatusManager, and soul counts are written to it.
 */
using UnityEngine;
using System.Collections;

public class PlayerBurstModeChecker : MonoBehaviour {

	#region PUBLIC_FIELDS

	public int ShowSoulCount;
	public UIProgressBar burstProgressBar;
	public UIProgressBar superBurstProgressBar;
	public UILabel superBurstCountLabel;					// super burst 카운트 텍스트
	public BoxCollider superBurstModeButtonBoxCollider;		// 슈퍼 버스터 버튼

	#endregion

	#region PRIVATE_FIELDS

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; the static methods test it, so calls made before the
	/// component wakes or after it is destroyed are ignored.
	/// </summary>
	private static PlayerBurstModeChecker instance;
	private PlayerBurstModeCheckBase playerBurstCheck = new PlayerBurstModeCheckBase();
	private CartonTime burstProgressBarUpdateTimer;
	private CartonTime superBurstProgressBarUpdateTimer;
	private GameMode _mode;
	private SuperBurstAction _superBurstAction;
	private UIOption _uiOption;

	#endregion

	#region MONO_BEHAVIOUR

	private void Awake() {

		instance = FindObjectOfType<PlayerBurstModeChecker>();
		_superBurstAction = FindObjectOfType<SuperBurstAction>();
		_uiOption = FindObjectOfType<UIOption>();
	}

	private void OnEnable() {

		_mode = SceneManager.getMode();
	}

	private void OnDestroy() {
		
		StopAllCoroutines();
		instance = null;
	}

	private void Start() {
		
		// Smooth bar updates reset these timers and read their progress, so they depend on Start
		// having run first.
		burstProgressBarUpdateTimer = new CartonTime(0.1f);
		superBurstProgressBarUpdateTimer = new CartonTime(0.1f);
	}

	#endregion

	#region MAIN

	/* SOUL or BURST 버튼을 세팅 */
	public static void setBurstData(gameTag ownerTag, int id) {

		if(instance == null) { return; }

		CharacterInformation characterInfo = CharacterXml.getCharacter(id);
		int superBurstCountMax = characterInfo.superBurstCountMax;

		// super charge 아이템을 구매했다면 super burst 최대 카운트가 2 늘어난다.
		if(LobbyItemManager.checkPurchaedLobbyItem(LobbyItemType.SuperCharge)) {
			// Example: a character with superBurstCountMax 3 gets 5 when the SuperCharge lobby
			// item is owned.
			superBurstCountMax += 2;
		}

		instance.SetBurstInformation(characterInfo.burstGageMax, characterInfo.superBurstGageMax, superBurstCountMax);
	}
	
	/* 유물 ( 버스터 게이지 상승 ) 체크 */
	public static void settingArtifactBonus(ArtifactManager artifactMgr) {

		if(instance == null) { return; }

		instance.playerBurstCheck.settingArtifactBonusProc(artifactMgr);
	}

	/* 소울 추가 */
	public static void addSoul(int addSoul = 1) {

		if(instance == null) { return; }

		instance.AddBurstGage(addSoul);
	}
	
	/* 강제 버스트 모드 발동*/
	public static void addBurst() {
		
		if(instance == null) { return; }

		instance.procBurst(true);
	}

	/* burst 발생 시의 action 추가 */
	public static void AddBurstModeAction(System.Action onBurstMode) {
		if(instance == null) { return; }

		instance.DoAddBurstModeAction(onBurstMode);
	}
	/* burst 발생시 액션 초기화. 모드 종료시 초기화 */
	public static void ResetBurstModeAction() {
		if(instance == null) { return; }
		instance.playerBurstCheck.ResetBurstModeAction();
	}
	
	/* super burst 발생시 액션 초기화. 모드 종료시 초기화 */
	public static void ResetSuperBurstModeAction() {
		if(instance == null) { return; }
		instance.playerBurstCheck.ResetSuperBurstModeAction();
	}
	
	/* 유물 ( 필드 위 잔류 몬스터 제거 시 버스터 게이지 증가 효과 증가 ) */
	public static void settingArtifactBurstBonus(float value) {

		if(instance == null) { return; }

		instance.playerBurstCheck.SetReduceBurstMaxGage(value);
	}

	/* Super burst 발생 시의 action 추가 */
	public static void AddSuperBurstModeAction(System.Action onSuperBurstMode) {

		if(instance == null) { return; }

		instance.DoAddSuperBurstModeAction(onSuperBurstMode);
	}

	public void DoAddBurstModeAction(System.Action onBurstMode) {
		playerBurstCheck.burstModeAction += onBurstMode;
	}

	public void DoAddSuperBurstModeAction(System.Action onSuperBurstMode) {
		playerBurstCheck.superBurstModeAction += onSuperBurstMode;
	}

	/// <summary>
	/// Applies the maxima first, then loads the current gauges and count from PlayerStatusManager
	/// into playerBurstCheck before redrawing.
	/// </summary>
	public void SetBurstInformation(float burstGageMax, float superBurstGageMax, int superBurstCountMax) {
		playerBurstCheck.SetBurstMaxInformation(burstGageMax, superBurstGageMax, superBurstCountMax);
		
		// util 
		playerBurstCheck.SetBurstInformation(
			PlayerStatusManager.Instance.getValue<float>(PlayerStatusManager.PlayerStatus.burstGage),
			PlayerStatusManager.Instance.getValue<float>(PlayerStatusManager.PlayerStatus.superBurstGage),
			PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.superBurstCount));

		updateBurstProgressBar(true);
		updateSuperBurstProgressBar(true);
		updateSuperBurstUI();
	}
	
	/// <summary>
	/// Also adds value to the stored soulCount and mirrors the result in ShowSoulCount; for
	/// example, a stored 4 plus 1 leaves both at 5.
	/// </summary>
	public void AddBurstGage(int value) {
		playerBurstCheck.AddBurstGage(value);

		int soulCount = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.soulCount);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.soulCount, soulCount + value);

		ShowSoulCount = soulCount + value;

		playerBurstCheck.SaveBurstInformation();
		updateBurstProgressBar(true);
		updateSuperBurstProgressBar(true);
		updateSuperBurstUI();
	}
	
	/// <summary>
	/// A null _superBurstAction does not block firing; only one that reports canFireSuperBurst as
	/// false does.
	/// </summary>
	public void onSuperBurstModeButtonClick() {
		if(_superBurstAction != null && !_superBurstAction.canFireSuperBurst) {
			return;
		}

		playerBurstCheck.procSuperBurst();
		
		// InGameScene이 아닌 경우에만
		if(_mode == GameMode.lobby) {
			playerBurstCheck.SaveBurstInformation();
		}

		updateSuperBurstProgressBar(true);
		updateSuperBurstUI();
	}
	
	public void UseSuperBurstByDoubleTap() {
		// Double tap fires only when the option is on; if no UIOption was found, it is always
		// allowed.
		if(_uiOption != null && !_uiOption.useSuperBurstByDoubleTapUI) { return; }

		onSuperBurstModeButtonClick();
	}
	
	#endregion
	
	#region PROTECTED_METHODS

	/// <summary>
	/// Unlike the super-burst click, the result here is saved in every game mode.
	/// </summary>
	protected void procBurst(bool applyGageZero) {

		playerBurstCheck.procBurst(applyGageZero);
		playerBurstCheck.SaveBurstInformation();
		updateBurstProgressBar(true);
		updateSuperBurstProgressBar(true);
		updateSuperBurstUI();
	}
	
	private void updateBurstProgressBar(bool smooth) {

		if(burstProgressBar == null) { return; }
		if(smooth) {

			// The coroutine is started by name so it can be stopped by name here, which leaves at
			// most one animation per bar; resetting the timer makes each new target animate from
			// the bar's current value.
			StopCoroutine("doUpdateBurstProgressBarValue");
			burstProgressBarUpdateTimer.Reset();
			StartCoroutine("doUpdateBurstProgressBarValue", playerBurstCheck.GetBurstGagePercentage());
		}
		else {

			burstProgressBar.value = playerBurstCheck.GetBurstGagePercentage();
		}
	}

	private void updateSuperBurstProgressBar(bool smooth) {

		if(superBurstProgressBar == null) { return; }
		if(smooth) {
			
			StopCoroutine("doUpdateSuperBurstProgressBarValue");
			superBurstProgressBarUpdateTimer.Reset();
			StartCoroutine("doUpdateSuperBurstProgressBarValue", playerBurstCheck.GetSuperBurstGagePercentage());
		}
		else {
			
			superBurstProgressBar.value = playerBurstCheck.GetSuperBurstGagePercentage();
		}
	}

	private void updateSuperBurstUI() {

		int superBurstCount = playerBurstCheck.GetSuperBurstCount();
		if(superBurstCountLabel != null) {
			superBurstCountLabel.text = superBurstCount.ToString();
		}
		if(superBurstModeButtonBoxCollider != null) {
			
			// The super-burst button receives input only while at least one charge remains.
			superBurstModeButtonBoxCollider.enabled = (superBurstCount > 0) ? true : false;
		}
	}

	private IEnumerator doUpdateBurstProgressBarValue(float targetValue) {
		
		if(burstProgressBar != null) {
				
			// Interpolates linearly from the value at start: moving from 0.2 toward 0.6 with half
			// the time passed gives 0.2 + 0.4 * 0.5 = 0.4.
			float curValue = burstProgressBar.value;
			float gap = targetValue - curValue;

			while(!burstProgressBarUpdateTimer.CheckTimeOver()) {
				
				burstProgressBar.value = curValue + (gap * burstProgressBarUpdateTimer.GetPassedPercentage());
				yield return null;
			}
			
			// Snaps to the exact target, because the last frame inside the loop may stop short of
			// it.
			burstProgressBar.value = targetValue;
		}
	}
	
	private IEnumerator doUpdateSuperBurstProgressBarValue(float targetValue) {
		
		if(superBurstProgressBar != null) {
			
			float curValue = superBurstProgressBar.value;
			float gap = targetValue - curValue;
			
			while(!superBurstProgressBarUpdateTimer.CheckTimeOver()) {
				
				superBurstProgressBar.value = curValue + (gap * superBurstProgressBarUpdateTimer.GetPassedPercentage());
				yield return null;
			}
			
			superBurstProgressBar.value = targetValue;
		}
	}
	#endregion

	#region STATIC_METHODS

	public static void setDisablement(CharacterManagerBase characterMgr) {

		if(instance == null) { return; }

		instance.playerBurstCheck.setDisablement(characterMgr);
	}
	#endregion
}
