/*
 * Shows the end-of-stage reward panel in one of two layouts. Start picks the special or normal
 * group from the current stage type. Show then resets labels and runs a coroutine for that layout;
 * if Show runs before Start, _isSpecialStage is still false and the normal layout is used. The
 * normal coroutine reads reward and score values from the player status store and adds up bonus
 * percentages from artifacts, lobby items and player level. It writes each value through
 * SetLabelValue and hands the exp gain to UIRewardExpIncreaseFx. Hide and OnDisable stop the
 * running coroutine.
 */
using UnityEngine;
using System.Collections;

public class UIPlayerRewardPoint : MonoBehaviour {
    /// <summary>
    /// Selects which label SetLabelValue writes; COUNT maps to no label, so passing it changes
    /// nothing.
    /// </summary>
    public enum ScoreType {
        exp,
        expBonusPercent,
        gold,
        goldBonusPercent,
        score,
        maxCombo,
        chainKill,
        bouns,
        totalScore,
        COUNT
    }

    public UILabel expValueLabel;
    public UILabel expBonusPercentValueLabel;
    public UILabel goldValueLabel;
    public UILabel goldBonusPercentValueLabel;
    public UILabel scoreValueLabel;
    public UILabel maxComboValueLabel;
    public UILabel chainKillValueLabel;
    public UILabel bonusValueLabel;
    public UILabel totalScoreValueLabel;
    public GameObject totalNewRecord;
    public GameObject normalStageInfoGroup;
	public GameObject specialStageInfoGroup;
	public UISprite SpecialStageResultSprite;
    public ArtifactManager artifactMgr;
    public UIRewardItemListManager manager;
	public UIRewardItem oneRewardItem;
	/// <summary>
	/// Item shown in oneRewardItem for special stages; Show skips that widget when either this or
	/// oneRewardItem is null.
	/// </summary>
	public RewardItemInformation oneRewardIteminfo;

    private UIRewardExpIncreaseFx _expIncFx;
	/// <summary>
	/// Set once in Start from the stage type and read by Show to pick the layout; stays false when
	/// there is no stage info.
	/// </summary>
	bool _isSpecialStage = false;

    void Start() {
        // The new-record marker starts hidden and is turned on only by the normal coroutine when
        // the total beats the stored best.
        NGUITools.SetActive(totalNewRecord, false);

        //특수 스테이지인지 체크
        StageLevelInfo stageInfo = SceneManager.getStageLevelInfo();
		// Without stage info the method stops here, leaving both info groups and the single reward
		// item in whatever active state the scene gave them.
		if(stageInfo == null)return;
        if(stageInfo._type == StageType.special)
        {
            _isSpecialStage = true;
        }

        NGUITools.SetActive(normalStageInfoGroup, !_isSpecialStage);
        NGUITools.SetActive(specialStageInfoGroup, _isSpecialStage);
		// The single reward item stays hidden until Show activates it for a special stage.
		if (oneRewardItem != null) 
		{
			NGUITools.SetActive(oneRewardItem.gameObject, false);
		}
    }

    public void Show() {
		if (_isSpecialStage) {//특수스테이지일 경우
			if (oneRewardIteminfo != null && oneRewardItem != null) {
				NGUITools.SetActive (oneRewardItem.gameObject, true);
				oneRewardItem.SetInformation (oneRewardIteminfo);
			}
			// Started by method name; Hide and OnDisable stop it with StopAllCoroutines.
			StartCoroutine ("doShowSpecialStageInfo");
		} else {
			// Clears every label first, so fields that get no value this run show empty instead of
			// a previous result. An example is a bonus percent that stays at zero.
			resetLabels ();
			StartCoroutine ("doShowNormalStageInfo");
		}
    }

	//특수 스테이지 보상 보여주기 
	private IEnumerator doShowSpecialStageInfo()
	{
		//clear result 표기
		if (SpecialStageResultSprite != null) 
		{
			// Defaults to the failure image; the stored specialStageResult flag switches it to
			// success.
			ImageTag imgTag = ImageTag.img_reward_failure;
			bool isClear = PlayerStatusManager.Instance.getValue<bool>(PlayerStatusManager.PlayerStatus.specialStageResult);
			if(isClear)
			{
				 imgTag = ImageTag.img_reward_success;
			}
			CartonUnityHelper.ChangeIconImage (imgTag, SpecialStageResultSprite);
		}

		if (oneRewardItem != null) 
		{
			// Waits half a second before playing the item's Animation component, if it has one.
			yield return new WaitForSeconds (0.5f);

			Animation animation = oneRewardItem.GetComponent<Animation> ();
			if (animation != null) {
				animation.Play ();
			}
		}
	}

	//일반 스테이지 보상 보여주기
    private IEnumerator doShowNormalStageInfo() {
        float value = 0f;
        float getValue = 0f;

        // Loads the equipped artifacts and weapons into artifactMgr before any bonus is queried
        // from it below.
        if(artifactMgr != null) {
            PlayerInventory[] weapons = PlayerBaseInformationManager.Instance.GetEquipedWeapons();
            PlayerInventory[] artifacts = PlayerBaseInformationManager.Instance.GetEquipedArtifacts();
            artifactMgr.setArtifactData(artifacts, weapons);
        }

        int rewardExp = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.rewardExp);

        if(_expIncFx == null) {
            _expIncFx = GetComponent<UIRewardExpIncreaseFx>();
        }

        // The exp bonus percent is the sum of the single-artifact and set bonuses; 10 and 5.5 give
        // 15.5, shown floored as (+15%). At zero or below, the label stays empty from resetLabels.
        value = 0f;
        getValue = 0f;
        if(artifactMgr != null) {
            artifactMgr.getAbility(ArtifactBonusType.ExpBonus, out getValue);
            value += getValue;
            artifactMgr.getSetAbility(ArtifactBonusType.ExpBonus, out getValue);
            value += getValue;
        }

        if(value > 0f) {
            SetLabelValue(ScoreType.expBonusPercent, string.Format("(+{0}%)", Mathf.FloorToInt(value)));
        }

        SetLabelValue(ScoreType.exp, CartonUnityHelper.SeperatedPointString(rewardExp));
        
        // SetToStart must run before SetToUpdate, because the coroutine started by SetToUpdate
        // uses the levels SetToStart stores.
        if(_expIncFx != null) {
            _expIncFx.SetToStart(rewardExp);
            _expIncFx.SetToUpdate();
        }
        
        value = 0f;
        getValue = 0f;
        if(artifactMgr != null) {
            artifactMgr.getAbility(ArtifactBonusType.GoldBonus, out getValue);
            value += getValue;
            artifactMgr.getSetAbility(ArtifactBonusType.GoldBonus, out getValue);
            value += getValue;
        }
        // A purchased gold-bonus lobby item adds its weight as a percent above 1; a weight of 1.2
        // adds 20.
        if(LobbyItemManager.checkPurchaedLobbyRandomItem(LobbyRandomItemType.GoldBonus)) {
            value += (Constants.WEIGHT_LOBBYITEM_RANDOM_GOLDBONUS - 1f) * 100f;
        }
        // Also adds the player's level before this reward, found from current exp minus rewardExp,
        // so level 12 adds 12 to the percent.
        if(ExpContainer.Instance != null && PlayerBaseInformationManager.Instance != null) {
            value += ExpContainer.Instance.GetUserLevel(PlayerBaseInformationManager.Instance.exp - rewardExp);
        }
        if(value > 0f) {
            SetLabelValue(ScoreType.goldBonusPercent, string.Format("(+{0}%)", Mathf.FloorToInt(value)));
        }

        int gold = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.rewardGold);
        SetLabelValue(ScoreType.gold, CartonUnityHelper.SeperatedPointString(gold));

        StageLevelInfo stageInfo = SceneManager.getStageLevelInfo();
        // Difficulty becomes an array index, easy when there is no stage info; it indexes both the
        // per-difficulty game scores and maxScores.
        int diff = (int)(stageInfo != null ? stageInfo._difficulty : StageDifficulty.easy);

        object gameScore = PlayerStatusManager.Instance.getValue<object>(PlayerStatusManager.PlayerStatus.gameScore);
        int score = 0;
        // gameScore is read as a float array per difficulty; any other type or a too-short array
        // leaves the score at 0.
        float[] values = gameScore as float[];
        if(values != null && values.Length > diff) {
            score = Mathf.FloorToInt(values[diff]);
        }
        SetLabelValue(ScoreType.score, CartonUnityHelper.SeperatedPointString(score));
        SetLabelValue(ScoreType.maxCombo, CartonUnityHelper.SeperatedPointString(ScoreManager.GetMaxComboScore()));
        SetLabelValue(ScoreType.chainKill, CartonUnityHelper.SeperatedPointString(ScoreManager.GetChainKillScore()));
        
        // The score bonus is built like the gold bonus, using the score lobby item. Unlike the
        // other bonuses it is always written, so zero shows as 0%.
        value = 0f;
        getValue = 0f;
        if(artifactMgr != null) {
            artifactMgr.getAbility(ArtifactBonusType.ScoreBonus, out getValue);
            value += getValue;
            artifactMgr.getSetAbility(ArtifactBonusType.ScoreBonus, out getValue);
            value += getValue;
        }
        if(LobbyItemManager.checkPurchaedLobbyRandomItem(LobbyRandomItemType.ScoreBonus)) {
            value += (Constants.WEIGHT_LOBBYITEM_RANDOM_SCOREBONUS - 1f) * 100f;
        }
        if(ExpContainer.Instance != null && PlayerBaseInformationManager.Instance != null) {
            value += ExpContainer.Instance.GetUserLevel(PlayerBaseInformationManager.Instance.exp - rewardExp);
        }

        SetLabelValue(ScoreType.bouns, string.Format("{0}%", Mathf.FloorToInt(value)));
        
        int totalScore = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.rewardTotalScore);
        SetLabelValue(ScoreType.totalScore, CartonUnityHelper.SeperatedPointString(totalScore));

        // A total above the stored best for this difficulty overwrites maxScores in memory and
        // shows the new-record marker; an equal total does not count.
        if(PlayerBaseInformationManager.Instance != null
                && PlayerBaseInformationManager.Instance.maxScores.Length > diff
                && PlayerBaseInformationManager.Instance.maxScores[diff] < totalScore) {
            PlayerBaseInformationManager.Instance.maxScores[diff] = totalScore;
            NGUITools.SetActive(totalNewRecord, true);
        }

        // After a half-second pause the list manager opens all reward items.
        if(manager != null) {
            yield return new WaitForSeconds(0.5f);
            manager.OpenAll();
        }
    }

    /// <summary>
    /// Maps a ScoreType to its label and sets that label's text; unassigned labels and unmatched
    /// types are ignored.
    /// </summary>
    public void SetLabelValue(ScoreType type, string value) {
        UILabel updateLabel = null;
        switch(type) {
            case ScoreType.exp:
                updateLabel = expValueLabel;
            break;
            case ScoreType.expBonusPercent:
                updateLabel = expBonusPercentValueLabel;
            break;
            case ScoreType.gold:
                updateLabel = goldValueLabel;
            break;
            case ScoreType.goldBonusPercent:
                updateLabel = goldBonusPercentValueLabel;
            break;
            case ScoreType.score:
                updateLabel = scoreValueLabel;
            break;
            case ScoreType.maxCombo:
                updateLabel = maxComboValueLabel;
            break;
            case ScoreType.chainKill:
                updateLabel = chainKillValueLabel;
            break;
            case ScoreType.bouns:
                updateLabel = bonusValueLabel;
            break;
            case ScoreType.totalScore:
                updateLabel = totalScoreValueLabel;
            break;
        }

        if(updateLabel != null) {
            updateLabel.text = value;
        }
    }

    private void resetLabels() {
        SetLabelValue(ScoreType.exp, string.Empty);
        SetLabelValue(ScoreType.expBonusPercent, string.Empty);
        SetLabelValue(ScoreType.gold, string.Empty);
        SetLabelValue(ScoreType.goldBonusPercent, string.Empty);
        SetLabelValue(ScoreType.score, string.Empty);
        SetLabelValue(ScoreType.maxCombo, string.Empty);
        SetLabelValue(ScoreType.chainKill, string.Empty);
        SetLabelValue(ScoreType.bouns, string.Empty);
        SetLabelValue(ScoreType.totalScore, string.Empty);
    }

    /// <summary>
    /// Stops the reward coroutine and the exp animation; labels keep their current text.
    /// </summary>
    public void Hide() {
        StopAllCoroutines();
        if(_expIncFx != null) {
            _expIncFx.SetToStop();
        }
    }

    void OnDisable() {
        StopAllCoroutines();
    }
}
