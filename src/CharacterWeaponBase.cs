/*
 * Base weapon component that turns equipped-weapon data into bullet damage and spawns the bullets
 * that subclasses fire. settingWeapon computes defaultDamage from the base info plus level
 * scaling, then calls settingAfterProc, which subclasses use to start their firing coroutine.
 * Artifact, buff and lobby-item weights are stored as fractions and combined by getDamage each
 * time a bullet is armed. makeBullet stamps every pooled bullet with weapon id, grade, boss bonus
 * and the buff effect. Disablement events stop and restart the coroutine by its string name
 * "bulletFire", so subclass overrides must keep that name and start it by string.
 */
using System.Collections;
using UnityEngine;

public class CharacterWeaponBase : MonoBehaviour
{
    public WeaponBullet weaponBullet;
    /// <summary>
    /// -1 means nothing equipped; each subclass's settingAfterProc returns early while this is
    /// still -1 and test mode is off.
    /// </summary>
    protected int _weaponId = -1; // 장착 무기 인덱스.
    protected int _weaponGrade = -1; // 장착 무기 등급.
    /// <summary>
    /// Gives the length of Weapon_R_Default's per-muzzle offset array, one slot per grade.
    /// </summary>
    protected readonly int weaponGradeMax = 5; // 무기의 최대 등급.
    protected Transform _transform;
    protected PlayerInventory equipedWeapon;
    public weaponBaseInfo _baseInfo; // 정적인 정보
    protected int index;
    protected float defaultDamage;
    protected float levelDamage;
    /// <summary>
    /// All weights here are fractions of defaultDamage: 0.2 adds 20% in getDamage.
    /// </summary>
    protected float buffAttackWeight = 0; // 버프 공격한 가중치. 기본세팅은 0. = 효과 없음.
    // 아티펙트 영향 범위.
    protected float ArtifactAttackDamageWeight = 0; // 아티펙트 추가 무기 공격력 비율.
    protected float ArtifactStageBossDamageWeight = 0; // 아티팩트에 의한 보스 추가 공격력 비율.
    protected float lobbyItemAttackDamageWeight = 0; // 게임 시작 시, 무기 공격력 증가 아이템 사용한 경우.
    protected Vector3 defaultDirection = Vector3.up;
    public bool usingTestMode = false;

    protected int layerMask;
    protected bool isLeftWeapon;
    protected gameTag ownerTag;
    protected bool init;
    protected ArtifactManager _artifactMgr;

    void OnEnable()
    {
        if (init == false)
        {
            init = true;
            _transform = GetComponent<Transform>();
            // Bitmask used by the subclasses' circle casts; 2048 is 1 << 11, so only layer index
            // 11 is hit.
            layerMask = 2048;
            // Negative local x marks the left-hand weapon; Weapon_R_arrow uses this to mirror
            // positions and to reverse rotation.
            isLeftWeapon = _transform.localPosition.x < 0 ? true : false;
            if (_transform.root.CompareTag(c_gameTag.Enemy)) // 적 무기는 아래 방향으로 발사.
            {
                defaultDirection = Vector3.down;
            }
        }
        // Runs on every enable, while the block above runs only on the first one because of the
        // init flag.
        OnEnableProc();
    }

    protected virtual void settingAfterProc()
    {
    }

    protected virtual void OnEnableProc()
    {
    }

    void OnLevelWasLoaded()
    {
        // Unity sends this after a scene load, so test mode never carries over into the next
        // scene.
        usingTestMode = false;
    }

    #region 무기 장착 관련
    // 무기 착용
    public void settingWeapon(gameTag ownerTag, int index, PlayerInventory equipedWeapon, weaponBaseInfo loadWeaponInfo)
    {
        this.ownerTag = ownerTag;
        this.index = index;
		this.equipedWeapon = equipedWeapon;
        _weaponId = equipedWeapon.index;
        _weaponGrade = equipedWeapon.equipmentGrade;
        _baseInfo = loadWeaponInfo;

        // Without the level and damage containers (editor testing) the level is 1 and no level
        // damage is added.
        int weaponLevel = WeaponLevelupContainer.Instance != null
            ? WeaponLevelupContainer.Instance.GetLevel(equipedWeapon.exp)
            : 1; // Editor상에서 테스트 시 결과물.
        int levelMax = EquipStoreContainer.Instance != null
            ? EquipStoreContainer.Instance.getLevelupMax(ItemType.weapon, equipedWeapon.equipmentGrade)
            : 1; // Editor상에서 테스트 시 결과물.
        if (weaponLevel > levelMax) weaponLevel = levelMax;
        float addLvDamage = WeaponLevelDamageContainer.Instance != null
                ? WeaponLevelDamageContainer.Instance.getDamagePerLevel(equipedWeapon.index, equipedWeapon.equipmentGrade)
                : 0;
        // Level 1 adds nothing. Example: 2 per level, exp level 7 clamped to max 5 gives 2 * 4 =
        // 8; with bulletDamage 10, defaultDamage becomes 18.
        levelDamage = addLvDamage * (weaponLevel - 1);

        defaultDamage = _baseInfo.bulletDamage + levelDamage;

        // Called last so subclasses see _baseInfo, index, _weaponId and defaultDamage already set.
        settingAfterProc();
    }

    // 아티펙트 능력치
    public void settingArtifactBonus(ArtifactManager artifactMgr)
    {
        // Kept so attachAttackBuff can later query buff-related artifact bonuses; before this call
        // buffs get no artifact bonus.
        _artifactMgr = artifactMgr;

        float artifactValue = 0f;
        // Reset before summing so calling this again recomputes instead of stacking; each
        // percentage is divided by 100.
        ArtifactAttackDamageWeight = 0;
        if (artifactMgr.getAbility(ArtifactBonusType.Weapon_Damage, out artifactValue))
        {
            ArtifactAttackDamageWeight += artifactValue * 0.01f;
        }
        // The set lookup for weapon damage is keyed by _weaponId; the boss-damage set lookup below
        // takes no weapon id.
        if (artifactMgr.getSetAbility(_weaponId, ArtifactBonusType.Weapon_Damage, out artifactValue))
        {
            ArtifactAttackDamageWeight += artifactValue * 0.01f; // artifact set 옵션은 별도로 관리하므로 중복 대상으로 조회.
        }

        ArtifactStageBossDamageWeight = 0;
        if (artifactMgr.getAbility(ArtifactBonusType.Weapon_PvE_Boss_Damage, out artifactValue)) //  PvE 보스 공격력 증가
        {
            ArtifactStageBossDamageWeight += artifactValue * 0.01f;
        }
        if (artifactMgr.getSetAbility(ArtifactBonusType.Weapon_PvE_Boss_Damage, out artifactValue))
        {
            ArtifactStageBossDamageWeight += artifactValue * 0.01f; // artifact set 옵션은 별도로 관리하므로 중복 대상으로 조회.
        }
    }

    #endregion

    // 공격력 버프 적용. 아티팩트에 따라 버프 공격력과 지속시간이 증가.
    public void attachAttackBuff(float addAttackDamage, float buffLiveTime)
    {
        // A nonzero weight marks an active buff; its pending expiry is cancelled so only the new
        // duration applies.
        if (buffAttackWeight != 0)
        {
            StopCoroutine("detachAttackBuff"); // 이미 버프 중이면 기존 해제 예약을 취소.
        }
        // Overwrites rather than adds, so a second buff replaces the first instead of stacking.
        buffAttackWeight = addAttackDamage * 0.01f;

        float artifactValue = 0f;
        if (_artifactMgr != null && _artifactMgr.getAbility(ArtifactBonusType.BuffItem_atkBuff_atk, out artifactValue))
        {
            buffAttackWeight += artifactValue * 0.01f;
        }
        if (_artifactMgr != null && _artifactMgr.getSetAbility(ArtifactBonusType.BuffItem_atkBuff_atk, out artifactValue))
        {
            buffAttackWeight += artifactValue * 0.01f;
        }
        if (_artifactMgr != null && _artifactMgr.getAbility(ArtifactBonusType.BuffItem_atkBuff_TimeBonus, out artifactValue))
        {
            buffLiveTime += artifactValue;
        }
        if (_artifactMgr != null && _artifactMgr.getSetAbility(ArtifactBonusType.BuffItem_atkBuff_TimeBonus, out artifactValue))
        {
            buffLiveTime += artifactValue;
        }
        // Started by name so StopCoroutine("detachAttackBuff") above can find and cancel it.
        StartCoroutine("detachAttackBuff", buffLiveTime);
    }

    System.Collections.IEnumerator detachAttackBuff(float liveTime)
    {
        yield return new WaitForSeconds(liveTime);
        // Zero also serves as the no-buff flag checked in attachAttackBuff and makeBullet.
        buffAttackWeight = 0;
    }

    /// <summary>
    /// 버프 효과를 포함하여 무기 공격력을 가져옴.
    /// </summary>
    /// <returns></returns>
    protected float getDamage()
    {
        float damageBonus = defaultDamage;

        // In player test mode a positive test damage replaces defaultDamage, and the values used
        // are written back for inspection.
        if (TestModule.In.usingTest(TestType.Player) == true)
        {
            float testDamage = TestModule.In.player_weapons[index]._damage;
            if (0 < testDamage)
            {
                damageBonus = testDamage;
            }
            TestModule.In.player_weapons[index]._applyDamage = damageBonus; // 무기의 적용된 공격력을 기록합니다.
            TestModule.In.player_weapons[index]._applyEnchantWeight = levelDamage; // 장착 무기 강화치
        }

        // 아티팩트로부터 받는 보너스 적용.
        damageBonus += (defaultDamage * ArtifactAttackDamageWeight); // 아티팩트에 의한 배율 공격력 적용.
        damageBonus += (defaultDamage * buffAttackWeight); // 배율 공격력에 버프받음.
        damageBonus += (defaultDamage * lobbyItemAttackDamageWeight); // 배율 공격력 보너스(게임 시작시 아이템)
        return CartonUnityHelper.Round(damageBonus);
    }

    #region 총알 생성 관련 작업.
    protected WeaponBullet makeBullet(Vector3 pos)
    {
        return makeBullet(pos, Quaternion.identity);
    }

    protected WeaponBullet makeBullet(Vector3 pos, Quaternion rotation)
    {
        // Values are copied onto the bullet at spawn, so weight changes afterwards do not affect
        // bullets already fired.
        WeaponBullet bulletComponent = ObjectPoolExtensions.Spawn<WeaponBullet>(weaponBullet, pos, rotation);
        bulletComponent.burstEffectKind = characterBulletBurstKinds.Default;

        bulletComponent.bossAttackBonus = ArtifactStageBossDamageWeight; // 아티팩트 조건에 따라 보스에게 가하는 데미지가 증가.

        if (0 < buffAttackWeight) // 약간이라도 버프가 되어 있다면 버프에 의해 총알 데미지 증가 이펙드 표시.
        {
            bulletComponent.atkBuffEffect();
        }
        bulletComponent.weaponIndex = _weaponId;
        bulletComponent.weaponGrade = _weaponGrade;
        return bulletComponent;
    }

    /// <summary>
    /// Fills nWaySpeedVector[0..n-1] with the center vector rotated in steps of theta degrees,
    /// fanned symmetrically around it. Odd n=3, theta 10 gives -10, 0, 10. Even n=4 gives (-2 +
    /// 0.5) * 10 = -15, then -5, 5, 15. The array must hold at least n entries, and the vector
    /// lengths are kept.
    /// </summary>
    protected void InitNwayBullets(Vector2 centerSpeedVector, float theta, int n, Vector2[] nWaySpeedVector)
    {
        float dTheta = Mathf.Deg2Rad * theta;// Degree를 Radian으로 변환
        float fTheta;
        if (n % 2 == 1) //n이 홀수일떄
            fTheta = -(n / 2) * dTheta;//BasisAngle, Center angle (W)
        else
            fTheta = (-(n / 2) + 0.5f) * dTheta;

        for (int i = 0; i < n; i++)
        {
            float fCosTheta = Mathf.Cos(fTheta);
            float fSinTheta = Mathf.Sin(fTheta);
            nWaySpeedVector[i].x = centerSpeedVector.x * fCosTheta - centerSpeedVector.y * fSinTheta;
            nWaySpeedVector[i].y = centerSpeedVector.x * fSinTheta + centerSpeedVector.y * fCosTheta;
            fTheta += dTheta;
        }
    }

    /// <summary>
    /// Same 2D rotation as InitNwayBullets, but the result is normalized, so only the direction
    /// survives.
    /// </summary>
    public void RotateVelocity(float theta, Vector2 originVector, ref Vector2 transformVector)
    {
        float radAngle = Mathf.Deg2Rad * theta;

        float fCosTheta = Mathf.Cos(radAngle);
        float fSinTheta = Mathf.Sin(radAngle);

        transformVector.x = originVector.x * fCosTheta - originVector.y * fSinTheta;
        transformVector.y = originVector.x * fSinTheta + originVector.y * fCosTheta;
        transformVector.Normalize();
    }
    #endregion

    // 행동 불능 시작/종료 이벤트 구독.
    public void setDisablement(CharacterManagerBase characterMgr)
    {
        characterMgr.disablementStart += procDisablementStart;
        characterMgr.disablementEnd += procDisablementEnd;
    }

    void procDisablementStart()
    {
        // Stopping by name affects only coroutines started with the string "bulletFire";
        // coroutines that bulletFire itself started, such as bursts, keep running.
        StopCoroutine("bulletFire");
        procChildDisablementStart();
    }

    protected virtual void procChildDisablementStart()
    {        
    }

    void procDisablementEnd()
    {
        // Restarts bulletFire from its beginning rather than resuming it.
        StartCoroutine("bulletFire");
    }

    protected virtual System.Collections.IEnumerator bulletFire()
    {
        yield return null;
    }

    public void applyLobbyAttackItem()
    {
        // Assigns a constant weight instead of adding, so repeated use has no further effect.
        lobbyItemAttackDamageWeight = Constants.WEIGHT_LOBBYITEM_RANDOM_ATKBONUS;
    }
}
