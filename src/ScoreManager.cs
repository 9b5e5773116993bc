/*
 * Keeps the running score and the combo and kill statistics for one play session, turning game
 * events reported through static entry points into score with multipliers and on-screen bonus
 * popups. Every static call goes through one shared instance found when the component is first
 * enabled. Most calls do nothing when that instance is missing or the player character reports
 * dead, and combo, hurt and kill events are also skipped on a special stage. Counters and the
 * per-difficulty score are read back from PlayerStatusManager in OnEnable and written there by
 * KeepPlayData, so they carry over between scene loads only if KeepPlayData runs first. Combo
 * chances are computed once and stored there too, and resetPlayData spends them before it pays the
 * kill bonus and clears the counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreManager : MonoBehaviour
{
    private static ScoreManager instance;

    private float _playData_score;
    /// <summary>
    /// Every assignment, including each +=, pushes the new total to the in-game score display when
    /// the scene reference exists.
    /// </summary>
    private float playData_score
    {
        set {
            _playData_score = value;
            if (null != _inGameScene)   _inGameScene.UpdateUIGameScore(_playData_score);
        }
        get { return _playData_score; }
    }

    private int playData_combo;     // ======================= PALY_DATA:SERVER
    private int playData_removeBullet;      // ======================= PALY_DATA:SERVER

    private float killComboBonusRate = 1f;
    private readonly int killComboBonusMaxRate = 20;
    private int killComboStandardBonus = 10;

    /// <summary>
    /// Combo milestones, paired by index with comboSpeicalScore on the next line, so both arrays
    /// must stay the same length.
    /// </summary>
    private int[] comboSpeicalCounts = new int[] { 500, 1000, 10000 };
    private float[] comboSpeicalScore = new float[] { 5000f, 20000f, 100000f };
    private readonly float removeBulletBonusRate = 1.5f;
    private readonly float removeBulletScore = 1000f;

    private readonly float killBonusRate = 1.2f;
    private readonly float killScore = 100f;

    private readonly float monsterHurtScore = 10f;
    private readonly float overMaxPowerScore = 10000f;

    // 300.grade -->
    private readonly float[] monsterGradeScore = new float[] { 1000f, 1500f, 2000f, 3000f, 2000f, 2000f };
    /// <summary>
    /// This table and the stage boss table below are indexed by _levelInfo._level, so a boss kill
    /// needs a level from 0 to 4.
    /// </summary>
    private readonly float[] monsterMiddleBossScore = new float[] { 100000f, 100000f, 100000f, 100000f, 100000f };
    private readonly float[] monsterStageBossScore = new float[] { 500000f, 500000f, 500000f, 500000f, 500000f };
    /// <summary>
    /// Indexed by the stage difficulty value, so it needs an entry for each difficulty in use.
    /// </summary>
    private readonly float[] stageDifficultyBonusRate = new float[] { 1, 1.2f, 1.5f };

    // 200.combo score (max combo * 100)
    private int playData_monsterKill;     // ======================= PALY_DATA:SERVER
    /// <summary>
    /// Highest combo reached before a reset; it is saved by KeepPlayData and paid by
    /// GetMaxComboScore at 100 per combo.
    /// </summary>
    private int playData_maxCombo;     // ======================= PALY_DATA:SERVER
    private readonly int perMaxComboScore = 100;

    // 201.monster chain kill (max chain kill * 10,000)
    private int playData_maxKill;     // ======================= PALY_DATA:SERVER
    /// <summary>
    /// Highest kill count between resets; GetChainKillScore pays 10,000 for each kill in it.
    /// </summary>
    private readonly int perChainKillScore = 10000;

    private StageLevelInfo _levelInfo;

    // 240.artifact Bonus
    // 241.소멸탄 획득(목숨 포인트) 점수 보너스
    private int buffScoreBonusRate = 1;

    private pveCharacterHp _pveCharHp;
    private InGameScene _inGameScene;
    private UIGameScorePool _gameScorePool;
    private UINpcHitComboManager _uiNpcHitComboMgr;
    private UIIngameFxManager _uiIngameFxMgr;

    /// <summary>
    /// Remaining combo-keeping chances from artifacts. The value -1 means settingArtifactBonusProc
    /// has not run, and resetPlayData treats that the same as no chances left.
    /// </summary>
    private int _comboChance = -1;

    /// <summary>
    /// Combo-keeping chances from the character ability, spent only after the artifact chances run
    /// out.
    /// </summary>
    private int _charAbilityComboChance = -1;
    private int characterId;

    private int _comboSpeicalCountIdx = -1;
    private int _comboSpeicalCountMax;

    private bool _isSpeicialStage;

    /// <summary>
    /// Multiplies every monster kill score. OnEnable reads it from Constants by difficulty, and it
    /// stays 1 when that table has no entry for the difficulty.
    /// </summary>
    private int _stageMultiplier = 1;

    #region SYSTEM_METHOD

    void OnEnable()
    {
        // The first enabled ScoreManager becomes the shared instance and takes its own copy of the
        // stage level info, so later changes to the scene's level info do not reach scoring.
        if (null == instance) {
            instance = FindObjectOfType<ScoreManager>();
            StageLevelInfo levelInfo = SceneManager.getStageLevelInfo();
            instance._levelInfo = levelInfo.Copy();
        }

        if (null == _pveCharHp) _pveCharHp = FindObjectOfType<pveCharacterHp>();
        if (null == _inGameScene) _inGameScene = FindObjectOfType<InGameScene>();
        if (null == _gameScorePool) _gameScorePool = FindObjectOfType<UIGameScorePool>();
        if (null == _uiNpcHitComboMgr) _uiNpcHitComboMgr = FindObjectOfType<UINpcHitComboManager>();
        if (null == _uiIngameFxMgr) _uiIngameFxMgr = FindObjectOfType<UIIngameFxManager>();

        // Restores the counters and score saved by KeepPlayData; this needs _levelInfo, which the
        // block above sets for the first instance.
        loadPlayData();

        if (_levelInfo != null) {
            if (Constants.MULTIPLIER_STAGE_NORMAL.Length > ((int)_levelInfo._difficulty)) _stageMultiplier = Constants.MULTIPLIER_STAGE_NORMAL[(int)_levelInfo._difficulty];
            if (_levelInfo._type == StageType.special) _isSpeicialStage = true;
        }
        // The bullet-clear payout coroutine runs only on normal stages, so on a special stage
        // AddRemoveBullet still counts bullets but nothing is ever paid for them.
        if (!_isSpeicialStage) StartCoroutine("removeBulletComboScoreCheck");
    }

    #endregion

    // ============================================================== //

    #region COMBO_PROC

    public static void AddCombo()
    {
        // Combo ticks are ignored on special stages and after death; otherwise the counter grows
        // and milestone bonuses are checked.
        if (null == instance) return;
        if (instance._isSpeicialStage) return;
        if (instance.isDead()) return;
        instance.comboProc();
    }

    public static void AddOnePlayDataScore()
    {
        if (null == instance) return;
        if (instance.isDead()) return;
        instance.playData_score++;
    }

    private void comboProc()
    {
        playData_combo++;
        if (null != _uiNpcHitComboMgr) _uiNpcHitComboMgr.Value = playData_combo;
        comboSpecialBonus(playData_combo);
    }

    /// <summary>
    /// Picks the largest milestone that divides the count evenly, so one hit never pays two
    /// bonuses. Combo 1000 matches 500 and 1000 and pays 20000, combo 1500 matches only 500 and
    /// pays 5000, and combo 10000 matches all three and pays 100000.
    /// </summary>
    private void comboSpecialBonus(int comboCount)
    {
        _comboSpeicalCountIdx = -1;
        _comboSpeicalCountMax = 0;
        for (int i = 0; i < comboSpeicalCounts.Length; i++) {
            if (0 == (comboCount % comboSpeicalCounts[i]) && _comboSpeicalCountMax < comboSpeicalCounts[i]) {
                _comboSpeicalCountIdx = i;
                _comboSpeicalCountMax = comboSpeicalCounts[i];
            }
        }

        if (0 <= _comboSpeicalCountIdx) comboSpeicalScoreProc(comboSpeicalScore[_comboSpeicalCountIdx]);
    }

    private void comboSpeicalScoreProc(float score)
    {
        if (null != _uiIngameFxMgr) _uiIngameFxMgr.UpdateUIGameSpecialBonus(new UIGameSpecialBonus(GameSpecialBonusType.COMBO_BONUS, score));
        playData_score += score;
    }

    #endregion

    #region CHARACTER_BONUS_PROC

    /// <summary>
    /// Character combo chances are computed once: a non-negative value already stored in
    /// PlayerStatusManager is reused and the id is ignored. Otherwise the count starts at 0, only
    /// the Robot character adds its ability value from Constants, and the result is stored for
    /// later loads.
    /// </summary>
    public static void settingCharacterBonusProc(int id)
    {
        if (null == instance) return;

        int returnPreAbilityComboChance = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.charAbilityComboChance);
        if (0 <= returnPreAbilityComboChance) {
            instance._charAbilityComboChance = returnPreAbilityComboChance;
            return;
        }

        instance._charAbilityComboChance = 0;

        instance.characterId = id;
        if (instance.characterId == (int)kindOfCharacter.Robot) // 쯔이
            instance._charAbilityComboChance += (int)Constants.characterAbilityArray[(int)kindOfCharacter.Robot];

        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.charAbilityComboChance, instance._charAbilityComboChance);
    }

    #endregion

    #region ARTIFACT_BONUS_PROC

    /// <summary>
    /// Artifact combo chances follow the same once-only pattern. The artifact's own ability and its
    /// set ability are each truncated to int and added, and the sum is then stored in
    /// PlayerStatusManager.
    /// </summary>
    public static void settingArtifactBonusProc(ArtifactManager artifactMgr)
    {
        if (null == instance) return;

        int returnPreGameComboChance = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameComboChance);
        if (0 <= returnPreGameComboChance) {
            instance._comboChance = returnPreGameComboChance;
            return;
        }

        instance._comboChance = 0;

        float setAbility = 0;
        if (artifactMgr.getAbility(ArtifactBonusType.ComoboChance, out setAbility)) {
            instance._comboChance += (int)setAbility;
        }

        if (artifactMgr.getSetAbility(ArtifactBonusType.ComoboChance, out setAbility)) {
            instance._comboChance += (int)setAbility;
        }

        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameComboChance, instance._comboChance);
    }

    #endregion

    #region REMOVE_BULLET_CHECK

    public static void AddRemoveBullet()
    {
        if (null == instance) return;
        if (instance.isDead()) return;
        instance.removeBulletProc();
    }

    private void removeBulletProc()
    {
        addRemoveBullet();
    }

    private float checkTime_removeBullet;
    private void addRemoveBullet()
    {
        // Each cleared bullet pushes the payout deadline three seconds past now, so a run of
        // clears is paid as one batch only after three seconds pass with no further clear.
        checkTime_removeBullet = Time.realtimeSinceStartup + 3f;
        playData_removeBullet++;
    }

    private int removeBulletScoreArtifactRate;
    private float removeBulletScoreArtifactBonus = 1f;
    /// <summary>
    /// This can run before OnEnable, so it finds the instance and copies the level info itself. The
    /// rate is a percent chance for each payout and the weight a percent increase: rate 30 with
    /// weight 50 gives a 30% chance of multiplying the payout by 1.5.
    /// </summary>
    public static void setRemoveBulletScoreBonusArtifact(int rate, float weight)
    {
        if (null == instance) {
            instance = FindObjectOfType<ScoreManager>();
            StageLevelInfo levelInfo = SceneManager.getStageLevelInfo();
            instance._levelInfo = levelInfo.Copy();
        }
        instance.removeBulletScoreArtifactRate = rate;
        instance.removeBulletScoreArtifactBonus = weight * 0.01f;
    }

    /// <summary>
    /// Polls every frame using real time, which timeScale does not slow. The counter is cleared
    /// after each payout attempt, even when resultRemoveBulletScore pays nothing because the player
    /// is dead.
    /// </summary>
    private IEnumerator removeBulletComboScoreCheck()
    {
        var curTime = Time.realtimeSinceStartup;
        while (true) {
            if (0 < playData_removeBullet && checkTime_removeBullet < curTime) {
                resultRemoveBulletScore(playData_removeBullet);
                playData_removeBullet = 0;
            }

            yield return null;

            curTime = Time.realtimeSinceStartup;
        }
    }

    private void resultRemoveBulletScore(int removeBulletCount)
    {
        if (isDead()) return;

        // Four bullets give 4 × 1.5 × 1000 = 6000 before the artifact roll.
        float score = removeBulletCount * removeBulletBonusRate * removeBulletScore;
        if (0 < removeBulletScoreArtifactRate) {
            // Random.Range with int arguments returns 0 to 99, so a rate of r succeeds on r rolls
            // out of 100.
            int rate = Random.Range(0, 100);
            if (rate < removeBulletScoreArtifactRate) score *= (1f + removeBulletScoreArtifactBonus);
        }


        if (null != _uiIngameFxMgr) _uiIngameFxMgr.UpdateUIGameSpecialBonus(new UIGameSpecialBonus(GameSpecialBonusType.REMOVE_BONUS, score));

        playData_score += score;
    }

    #endregion

    // ============================================================== //

    #region MONSTER_DATA_PROC

    public static void AddMonsterHurt(float scoreWeight)
    {
        // Hurt ticks add 10 points times the caller's weight, and are ignored on special stages
        // and after death.
        if (null == instance) return;
        if (instance._isSpeicialStage) return;
        if (instance.isDead()) return;
        instance.AddMonsterHurtProc(scoreWeight);
    }

    private void AddMonsterHurtProc(float scoreWeight)
    {
        playData_score += monsterHurtScore * scoreWeight;
    }

    #endregion

    #region MONSTER_KILL_PROC

    public static void AddMonsterKill(NpcGrade grade, Transform npcTransform, float scoreWeight)
    {
        if (null == instance) return;

        // On a special stage kills score nothing; killing the stage boss there only stops the
        // countdown timer, if one is found.
        if (instance._isSpeicialStage) {
            if (grade == NpcGrade.StageBoss) {
                var timer = FindObjectOfType<UIIngameSpecialStageTimer>();
                if (null != timer) timer.StopCountDown();
            }
            return;
        }

        if (instance.isDead()) return;

        // Scoring runs before the kill counter rises, so the kill that reaches a new tier of ten
        // is still scored at the previous rate.
        instance.monsterKillProc(grade, npcTransform, scoreWeight);
        instance.addMonsterKillProc();
    }

    /// <summary>
    /// Grades before MiddleBoss take their base score from the grade table, indexed by enum value.
    /// Both bosses read the level-indexed tables and show a popup. Any other grade scores 0, but
    /// still pops an item. Example: base 1000, weight 1, buff 1, kill rate 1.1, difficulty index 1
    /// (×1.2) and multiplier 1 give 1320.
    /// </summary>
    private void monsterKillProc(NpcGrade grade, Transform npcTransform, float scoreWeight)
    {
        float resultScore = 0f;

        float resultBaseScore = 0f;
        if (grade < NpcGrade.MiddleBoss) {
            resultBaseScore = monsterGradeScore[(int)grade];
        } else {
            // 중간보스
            if (grade == NpcGrade.MiddleBoss) {
                resultBaseScore = monsterMiddleBossScore[_levelInfo._level];
                if (null != _uiIngameFxMgr) _uiIngameFxMgr.UpdateUIGameSpecialBonus(new UIGameSpecialBonus(GameSpecialBonusType.PIONEER_BONUS, resultBaseScore));
            }

            // 스테이지보스
            if (grade == NpcGrade.StageBoss) {
                resultBaseScore = monsterStageBossScore[_levelInfo._level];
                if (null != _uiIngameFxMgr) _uiIngameFxMgr.UpdateUIGameSpecialBonus(new UIGameSpecialBonus(GameSpecialBonusType.VALIANT_BONUS, resultBaseScore));

                // quest
                Recorder.In.Kill(QuestKillType.StageBoss);
            }
        }

        // quest
        Recorder.In.Kill(QuestKillType.Total);

        if (0 < resultBaseScore)
        {
            resultScore += (resultBaseScore * scoreWeight * buffScoreBonusRate);
            resultScore *= killComboBonusRate;
            resultScore *= stageDifficultyBonusRate[(int)_levelInfo._difficulty];
        }

        resultScore *= _stageMultiplier;
        // npcTransform must be non-null whenever the score pool exists.
        if (null != _gameScorePool) _gameScorePool.PopItem(npcTransform.position, resultScore);

        playData_score += resultScore;
    }

    private void addMonsterKillProc()
    {
        playData_monsterKill++;
        updateKillComboBonusRateProc();
    }

    /// <summary>
    /// The rate rises by 0.1 for every ten kills since the last reset, capped at 20: kill 10 moves
    /// from tier 0 to tier 1 and sets 1.1, while kill 25 stays in tier 2 and changes nothing. With
    /// init set the rate is always recomputed; after a reset the count is 0, and -1 / 10 truncates
    /// to 0, so the rate returns to 1.
    /// </summary>
    private void updateKillComboBonusRateProc(bool init = false)
    {
        int playPreBonusIdx = (playData_monsterKill - 1) / killComboStandardBonus;
        int playCurrBonusIdx = playData_monsterKill / killComboStandardBonus;
        if (init || playPreBonusIdx != playCurrBonusIdx) {
            killComboBonusRate = 1f + (playCurrBonusIdx * 0.1f);
            if (killComboBonusMaxRate <= killComboBonusRate) killComboBonusRate = killComboBonusMaxRate;
            if (null != _inGameScene) _inGameScene.UpdateUIGameComboBonusRate(killComboBonusRate);
        }
    }

    /// <summary>
    /// 25 kills pay 25 × 1.2 × 100 = 3000.
    /// </summary>
    private float resultMonsterKillScore(int monsterKillCount)
    {
        return monsterKillCount * killBonusRate * killScore;
    }

    #endregion

    #region OVERMAX_KILL_PROC

    /// <summary>
    /// Pays a flat 10000 shown at the player's position; unlike kills and combos, this is not
    /// blocked on special stages.
    /// </summary>
    public static void AddOverMaxPower(Transform playerTransform)
    {
        if (null == instance) return;
        instance.addOverMaxPowerProc(playerTransform);
    }

    private void addOverMaxPowerProc(Transform playerTransform)
    {
        if (isDead()) return;
        if (null != _gameScorePool) _gameScorePool.PopItem(playerTransform.position, overMaxPowerScore);
        playData_score += overMaxPowerScore;
    }

    #endregion

    #region RESULT_PROC

    /// <summary>
    /// Reads the stored max combo rather than the live field, so the result reflects only what
    /// KeepPlayData last saved; instance must already be set.
    /// </summary>
    public static int GetMaxComboScore()
    {
        int maxCombo = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameNpcMaxHitCombo);
        return maxCombo * instance.perMaxComboScore;
    }

    public static int GetChainKillScore()
    {
        int chainKill = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameNpcMaxKill);
        return chainKill * instance.perChainKillScore;
    }

    #endregion

    #region PLAY_DATA_PROC

    /// <summary>
    /// Runs when the combo would break. Each call first spends one artifact chance, or else one
    /// character chance, saves the new count and keeps the combo alive. Only with neither left does
    /// it pay the kill bonus and clear the combo and kill counters.
    /// </summary>
    public static void resetPlayData()
    {
        if (null == instance) return;
        if (instance._isSpeicialStage) return;
        if (instance.isDead()) return;

        if (0 < instance._comboChance) {
            instance._comboChance--;
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameComboChance, instance._comboChance);
            return;
        }

        if (0 < instance._charAbilityComboChance) {
            instance._charAbilityComboChance--;
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.charAbilityComboChance, instance._charAbilityComboChance);
            return;
        }

        instance.resultKillScore();
        instance.resetPlayDataProc();
    }

    private void resultKillScore()
    {
        float resultKillScore = resultMonsterKillScore(playData_monsterKill);
        if (null != _uiIngameFxMgr && 0 < resultKillScore) _uiIngameFxMgr.UpdateUIGameSpecialBonus(new UIGameSpecialBonus(GameSpecialBonusType.KILL_BONUS, resultKillScore));
        playData_score += resultKillScore;
    }

    /// <summary>
    /// Max values are taken before the counters are zeroed, and the kill rate is forced back to 1.
    /// </summary>
    private void resetPlayDataProc()
    {
        if (playData_maxCombo < playData_combo) playData_maxCombo = playData_combo;
        playData_combo = 0;
        if (null != _uiNpcHitComboMgr) _uiNpcHitComboMgr.Value = 0;

        if (playData_maxKill < playData_monsterKill) playData_maxKill = playData_monsterKill;
        playData_monsterKill = 0;
        updateKillComboBonusRateProc(true);
    }

    private void loadPlayData()
    {
        if (null == PlayerStatusManager.Instance) return;
        playData_removeBullet = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameNpcBulletExplosionCount);
        playData_combo = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameNpcHitCombo);
        playData_monsterKill = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameNpcKill);
        playData_maxCombo = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameNpcMaxHitCombo);
        playData_maxKill = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameNpcMaxKill);

        // The saved score holds one entry per difficulty, and the total resumes as the sum of the
        // entries up to and including the current one: [100, 200, 300] at difficulty 1 adds 300.
        // The sum is added to the current total, not assigned.
        float[] scoreArray = PlayerStatusManager.Instance.getValue<object>(PlayerStatusManager.PlayerStatus.gameScore) as float[];
        if (null == scoreArray) return;

        int difficulty = null != _levelInfo ? (int)_levelInfo._difficulty : (int)StageDifficulty.easy;
        for (int i = 0; i <= difficulty; i++) {
            if (scoreArray.Length <= i) break;
            playData_score += scoreArray[i];
        }

        if (null != _inGameScene) {
            _inGameScene.UpdateUIGameScore(playData_score);
            updateKillComboBonusRateProc(true);
            _inGameScene.UpdateUIGameComboBonusRate(killComboBonusRate);
        }
    }

    /// <summary>
    /// Saves the counters and folds the live values into the maxima. It splits the score back per
    /// difficulty, mirroring the sum in loadPlayData: entries below the current difficulty are
    /// subtracted and the rest is stored at that index, so a total of 1000 with entries 100 and 200
    /// below difficulty 2 stores 700. Gold data is kept first, even without an instance.
    /// </summary>
    public static void KeepPlayData()
    {
        GoldManager.KeepPlayData();
        if (null == PlayerStatusManager.Instance || null == instance) return;
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameNpcBulletExplosionCount, instance.playData_removeBullet);
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameNpcHitCombo, instance.playData_combo);
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameNpcKill, instance.playData_monsterKill);

        if (instance.playData_maxCombo < instance.playData_combo) instance.playData_maxCombo = instance.playData_combo;
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameNpcMaxHitCombo, instance.playData_maxCombo);

        if (instance.playData_maxKill < instance.playData_monsterKill) instance.playData_maxKill = instance.playData_monsterKill;
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameNpcMaxKill, instance.playData_maxKill);

        float[] scoreArray = PlayerStatusManager.Instance.getValue<object>(PlayerStatusManager.PlayerStatus.gameScore) as float[];
        if (null == scoreArray) return;

        // Uses the scene's level info rather than the instance's copy, so both must report the
        // same difficulty for the save and load split to match.
        StageLevelInfo levelInfo = SceneManager.getStageLevelInfo();
        int difficulty = null != levelInfo ? (int)levelInfo._difficulty : (int)StageDifficulty.easy;

        float diffScore = instance.playData_score;
        for(int i = 0; i < difficulty; i++) {
            if (scoreArray.Length <= i) break;
            diffScore -= scoreArray[i];
        }
        scoreArray[difficulty] = diffScore;

        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameScore, scoreArray);
    }

    #endregion


    #region BONUS_ITEM_GET_PROC

    /// <summary>
    /// instance must already be set when a bonus item is applied.
    /// </summary>
    public static void ApplyScoreBonusItem(int buffValue, float buffLiveTime)
    {
        instance.attachScoreBonusBuff(buffValue, buffLiveTime);
    }

    /// <summary>
    /// buffScoreBonusRate is an integer multiplier on monster kill base score only. A nonzero value
    /// stops the pending reset so the new duration replaces it, while a zero value leaves any
    /// earlier timer running. Both calls use the string form, because StopCoroutine by name only
    /// stops coroutines started by name.
    /// </summary>
    private void attachScoreBonusBuff(int buffValue, float buffLiveTime)
    {
        if (0 != buffValue)
            StopCoroutine("detachScoreBonusBuff");

        buffScoreBonusRate = buffValue;
        StartCoroutine("detachScoreBonusBuff", buffLiveTime);
    }

    /// <summary>
    /// Counts the player as alive when no pveCharacterHp was found.
    /// </summary>
    private bool isDead()
    {
        if (null != _pveCharHp && _pveCharHp.IsDead()) return true;
        return false;
    }

    /// <summary>
    /// Restores the neutral multiplier of 1 after liveTime seconds of scaled game time.
    /// </summary>
    private IEnumerator detachScoreBonusBuff(float liveTime)
    {
        yield return new WaitForSeconds(liveTime);
        buffScoreBonusRate = 1;
    }

    #endregion
}
