/*
 * Tracks an NPC's health from Load to its end, and turns hits into score, boss HP-bar updates,
 * boss step effects, reserved FSM events and, at zero, kill rewards. Load must run on each use: it
 * reads hp, grade and type for the name (1, Small and Air when there is no data), refills hpCur
 * and registers with the stage. Hurt drives the rest, Dead hands out rewards, and Close
 * unregisters, hides a boss bar and recycles. Clear resets the weights, the reserved events and
 * the stage link.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;

/// <summary>
/// NPC의 체력과 처치 처리. 체력은 R_NpcStatusContainer에서 스테이지별로 읽는다. RecycleObject
/// </summary>
public class R_NpcStatus : RecycleObject
{
    /// <summary>
    /// One pending threshold: when health falls to percent or below, sendEvent goes to fsm once.
    /// </summary>
    class HpPercentEvent
    {
        public int percent;
        public Fsm fsm;
        public FsmEvent sendEvent;
    }

    [HideInInspector]
    public string loadNpcName;

    public float hurtScroeWeight = 1;       // 피격 점수 가중치 (무기에 따라 바뀜)
    public float killScoreWeight = 1;       // 처치 점수 가중치 (무기, 아티팩트에 따라 늘어남)

    private NpcGrade _grade = NpcGrade.Small;
    private NpcType _npcType = NpcType.Air;
    private float hpMax = 1;
    private float hpCur = 1;
    /// <summary>
    /// Set by Dead and Close; Hurt ignores damage while it is true, and only Load sets it back to
    /// false.
    /// </summary>
    private bool isDead = false;
    private bool isUnbreakable = false;     // 무적상태 (FSM이 설정)
    private int bossHurtStep = 0;           // 보스가 잃은 체력 단계 (5단계마다 폭발, 소울 드랍)
    private readonly int bossHurtStepCount = 5;
    /// <summary>
    /// World y at or below which Update closes the NPC.
    /// </summary>
    private readonly float outViewLine = -30f;

    private Stage _stage;
    /// <summary>
    /// -1 while unregistered; otherwise the number R_registNpc returned, handed back to R_OutNpc in
    /// Close.
    /// </summary>
    private int npcNumInStage = -1;
    private Transform _transform;
    private R_BulletManager[] bulletManagers;
    private List<HpPercentEvent> hpPercentEvents = new List<HpPercentEvent>();

    /// <summary>
    /// Caches the transform and every bullet manager among the children, inactive ones included, on
    /// the first enable only; later reuses keep them.
    /// </summary>
    protected override void OnEnable()
    {
        if (isInit == false)
        {
            isInit = true;
            _transform = transform;
            bulletManagers = GetComponentsInChildren<R_BulletManager>(true);
        }
    }

    bool isBoss
    {
        get { return _grade == NpcGrade.MiddleBoss || _grade == NpcGrade.StageBoss; }
    }

    /// <summary>
    /// 현재 스테이지의 데이터로 체력을 채우고 스테이지에 등록
    /// </summary>
    public void Load(string npcName, Stage stage)
    {
        loadNpcName = npcName;
        // Defaults are set first, so a name missing from the container does not keep the previous
        // use's values.
        hpMax = 1;
        _grade = NpcGrade.Small;
        _npcType = NpcType.Air;
        R_NpcStatusElement data = R_NpcStatusContainer.Instance.getData(npcName);
        if (data != null)
        {
            hpMax = data._hp;
            _grade = data._grade;
            _npcType = data._npcType;
        }
        hpCur = hpMax;
        isDead = false;
        // Back to step 0, so a reused boss plays its hurt effects again from the first fifth.
        bossHurtStep = 0;

        _stage = stage;
        if (_stage != null)
        {
            npcNumInStage = _stage.R_registNpc(this);
        }

        if (isBoss)
        {
            UISliderNpcHpBarManager.ShowNpcBossHpBar(_grade, hpCur, hpMax);
        }
    }

    public override void Clear()
    {
        loadNpcName = null;
        hurtScroeWeight = 1;
        killScoreWeight = 1;
        isUnbreakable = false;
        hpPercentEvents.Clear();
        _stage = null;
        npcNumInStage = -1;
    }

    void Update()
    {
        // 화면 아래로 벗어난 npc는 회수
        if (_transform.position.y <= outViewLine)
        {
            // This goes through Close, not Dead, so an NPC leaving the screen gives no score, gold
            // or drops.
            Close();
        }
    }

    public void Hurt(float damage, int weaponIndex = -1, int weaponGrade = -1)
    {
        // A dead or inactive NPC takes no damage, so a hit that lands after the killing hit does
        // nothing.
        if (isDead || gameObject.activeSelf == false)
            return;

        if (isUnbreakable)
            return;

        WeaponBulletSupportCenter supportCenter = WeaponBulletSupportCenter.In;
        if (supportCenter != null)
        {
            // weaponIndex -1, the default, marks a character bullet; any other value is a weapon
            // bullet with its grade.
            if (weaponIndex == -1)
                supportCenter.damagedCharacterBullet(this);
            else
                supportCenter.damagedWeaponBullet(this, weaponIndex, weaponGrade);
        }

        // hpCur may drop below zero; the HP bar and the boss step clamp it to 0.
        hpCur -= damage;

        // Every accepted hit adds score and combo, the killing hit included.
        ScoreManager.AddMonsterHurt(hurtScroeWeight);
        ScoreManager.AddCombo();

        if (isBoss)
        {
            UISliderNpcHpBarManager.SetValue(_grade, Mathf.Max(hpCur, 0), hpMax);
            bossHurtProc();
        }

        // This runs before Dead, so an event reserved for low health still fires on the killing
        // hit.
        checkHpPercentEvent();

        if (hpCur <= 0)
        {
            Dead(weaponIndex, weaponGrade);
        }
    }

    /// <summary>
    /// 보스에게만 들어가는 추가 대미지 (아티팩트)
    /// </summary>
    public void BossAdditionHurt(float damage)
    {
        if (!isBoss)
            return;

        // With the default weaponIndex of -1, this extra damage counts as a character-bullet hit.
        Hurt(damage);
    }

    public void setUnbreakableState(bool state)
    {
        isUnbreakable = state;
    }

    /// <summary>
    /// 체력이 지정 퍼센트 이하가 되면 fsm에 이벤트를 보낸다
    /// </summary>
    public void reserveHpPercentEvent(int percent, Fsm fsm, FsmEvent sendEvent)
    {
        HpPercentEvent ev = new HpPercentEvent();
        ev.percent = percent;
        ev.fsm = fsm;
        ev.sendEvent = sendEvent;
        hpPercentEvents.Add(ev);
    }

    void checkHpPercentEvent()
    {
        // Example: hpCur 30 and hpMax 200 give 15, so an event reserved at 20 fires (20 >= 15) and
        // one at 10 keeps waiting.
        float percent = hpCur / hpMax * 100f;
        for (int i = 0; i < hpPercentEvents.Count; i++)
        {
            HpPercentEvent ev = hpPercentEvents[i];
            if (ev.percent < percent)
                continue;

            // The event is removed before it is sent, so it fires once. The return means at most
            // one event fires per hit; a second threshold passed on the same hit fires on a later
            // hit.
            hpPercentEvents.RemoveAt(i);
            ev.fsm.Event(ev.sendEvent);
            return;
        }
    }

    // 보스 체력이 1/5씩 줄 때마다 폭발 연출과 소울 드랍
    void bossHurtProc()
    {
        // Example: hpMax 1000 and hpCur 550 give (1 - 0.55) * 5 = 2.25, so step 2. Going from step
        // 0 straight to 2 plays one effect, not two. Step 5, at zero health, is rejected, so death
        // is left to Dead.
        int step = Mathf.FloorToInt((1 - Mathf.Max(hpCur, 0) / hpMax) * bossHurtStepCount);
        if (step <= bossHurtStep || bossHurtStepCount <= step)
            return;

        bossHurtStep = step;
        EffectManager.BossHurtPlay(_npcType, _transform);
        DropItemManager.BossSoulDrop(_transform);
    }

    /// <summary>
    /// 화면상의 자기 총알을 모두 터뜨림
    /// </summary>
    public void allBulletExplosion(bool doubleMode)
    {
        int explosionCount = 0;
        for (int i = 0; i < bulletManagers.Length; i++)
        {
            // Each child manager explodes its own bullets, and doubleMode is passed through.
            bulletManagers[i].allBulletExplosion(doubleMode, out explosionCount);
        }
    }

    void Dead(int weaponIndex, int weaponGrade)
    {
        // This is set first, so any Hurt reaching this NPC during the reward calls below returns
        // early.
        isDead = true;

        WeaponBulletSupportCenter supportCenter = WeaponBulletSupportCenter.In;
        if (supportCenter != null)
        {
            if (weaponIndex == -1)
                supportCenter.killedCharacterBullet(this);
            else
                supportCenter.killedWeaponBullet(this, weaponIndex, weaponGrade);
        }

        ScoreManager.AddMonsterKill(_grade, _transform, killScoreWeight);
        GoldManager.AddMonsterKill(_grade);
        DropItemManager.DropItems(_grade, _transform);
        PlayerStatusManager.Instance.CheckStageClearState(_grade);

        EffectManager.Play(_grade, _npcType, _transform, loadNpcName);
        if (FindObjectOfType<SoundManager>() != null)
            SoundManager.Instance.PlayNpcDead(_grade);

        // Only a boss clears its bullets from the screen when it dies.
        if (isBoss)
            allBulletExplosion(false);

        Close();
    }

    /// <summary>
    /// 스테이지에서 빼고 풀로 되돌림
    /// </summary>
    public void Close()
    {
        // Unregisters with the number from Load; this is skipped when Load had no stage.
        if (_stage != null)
            _stage.R_OutNpc(npcNumInStage);

        if (isBoss)
            UISliderNpcHpBarManager.HideNpcBossHpBar();

        // Set here as well, so an NPC closed by leaving the screen takes no damage until its next
        // Load.
        isDead = true;
        this.Recycle();
    }
}
