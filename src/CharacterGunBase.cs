/*
 * Shared base for character guns. settingGun loads the bullet prefab and damage, and the artifact,
 * lobby and buff methods fill damage weights. makeBullet spawns and configures each bullet, using
 * the summed damage from getDamage. The power level lives here: gainPower and lossPower keep it
 * within 0..3, report it and call the virtual hooks that subclasses use to reshape their fire.
 * Disablement events from a CharacterManagerBase toggle isDisableState, which subclass fire loops
 * read to pause.
 */
using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker.Actions;

public class CharacterGunBase : MonoBehaviour 
{
	private WeaponBullet _bulletPrefab;
    private ArtifactManager _artifactMgr;

    public int _bulletPoolingCount = 72;

    public float _originDamage;
	
    public float _damage;

	protected float _bulletSize = 1;

    protected float powerThickDamage;

    protected int powerGage = 0;
    
    private void OnEnable()
    {
        // _transform is cached once here and used by gainPower, lossPower and subclass bullet
        // positions, so the object must have been enabled before those run.
        if (_transform == null)
        {
            _transform = gameObject.transform;
        }
    }

    protected Vector3 defaultDirection = Vector3.up;
	
	//캐싱
    protected Transform _transform;
    protected float lobbyItemAttackDamageWeight;
    protected float buffAttackDamageWeight;
    protected float ArtifactAttackDamageWeight;
    protected float ArtifactStageBossDamageWeight;

    // 끊김버그 해결
    protected bool isDisableState = false;
	
    /// <summary>
    /// Must run before any bullet is made, since makeBullet spawns from the prefab loaded here. It
    /// sets powerGage without calling the power hooks.
    /// </summary>
    public void settingGun(gameTag ownerTag, int id, float damage, int powerGage)
    {
        _originDamage = damage;
        _damage = _originDamage;
        powerThickDamage = damage;
        this.powerGage = powerGage;
		string bulletName = ManagedAssetNames.getCharacterBulletName(id);
		
		_bulletPrefab = ManagedAssetManager.getAsset(bulletName, typeof(WeaponBullet)) as WeaponBullet;
    }

    /// <summary>
    /// Artifact values are percentages: an ability of 10 plus a set bonus of 5 gives a weight of
    /// 0.15. Both weights are reset first, so calling this again replaces them rather than
    /// stacking.
    /// </summary>
    public void settingArtifactBonus(ArtifactManager artifactMgr)
    {
        _artifactMgr = artifactMgr;

        float powerdValue = 0;

        ArtifactAttackDamageWeight = 0;
        if (artifactMgr.getAbility(ArtifactBonusType.Character_Damage, out powerdValue))
        {
            ArtifactAttackDamageWeight += powerdValue * 0.01f;
        }
        if (artifactMgr.getSetAbility(ArtifactBonusType.Character_Damage, out powerdValue))
        {
            ArtifactAttackDamageWeight += powerdValue * 0.01f;
        }

        ArtifactStageBossDamageWeight = 0;
        if (artifactMgr.getAbility(ArtifactBonusType.Character_PvE_Boss_Damage, out powerdValue))
        {
            ArtifactStageBossDamageWeight += powerdValue * 0.01f;
        }
        if (artifactMgr.getSetAbility(ArtifactBonusType.Character_PvE_Boss_Damage, out powerdValue))
        {
            ArtifactStageBossDamageWeight += powerdValue * 0.01f;
        }
    }

    public void gainPower()
    {
        // Already at the cap: the extra pickup is reported and scored as overflow, and the hooks
        // are not called.
        if (3 <= powerGage)
        {
            powerGage = 3;
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameBuffPowerGage, powerGage);

            ScoreManager.AddOverMaxPower(_transform);
            return;
        }

        powerGage++;

        if(3 <= powerGage)
        {
            powerGage = 3;
        }

        // Below the cap, the status value is updated only in Endless mode.
        if (SceneManager.getMode() == GameMode.Endless)
        {
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameBuffPowerGage, powerGage);
        }

        gainPowerProc();
    }

    protected virtual void gainPowerProc()
    {
    }

    public void lossPower()
    {
        // At level 0 nothing changes and no power item drops.
        if (powerGage <= 0)
        {
            return;
        }

        powerGage--;

        if (SceneManager.getMode() == GameMode.Endless)
        {
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameBuffPowerGage, powerGage);
        }

        // The subclass reshapes its fire first; then a power item is dropped one unit above the
        // gun.
        lossPowerProc();

        //파워 하락시 파워업 아이템을 떨궈줌
        DropItemManager.DropPowerItem(_transform.position + Vector3.up);
    }

    protected virtual void lossPowerProc()
    {
    }

    protected WeaponBullet makeBullet(Vector3 pos, Vector3 dir, float speed)
    {
        WeaponBullet instance = _bulletPrefab.Spawn(pos);

		if (instance) 
		{
            // A speed of 0 leaves the spawned bullet's movement as it is.
            if (speed != 0)
            {
                instance.setBulletMoveInfo(dir, speed);
            }
			instance.bulletDamage =  getDamage();
			instance.burstEffectKind = characterBulletBurstKinds.Default;
            instance.bossAttackBonus = ArtifactStageBossDamageWeight;
            //분류를 위해 필요함.
            if (StoreHouse.In.bulletHouse != null)
            {
                instance.transform.parent = StoreHouse.In.bulletHouse.transform;
            }

			// Size example: level 3's 1.5 with an active attack buff gives 1.8; setScale is
			// skipped only when the result is exactly 1.
			float applySize = _bulletSize;
            if (0 < buffAttackDamageWeight)
            {
                applySize += 0.3f;
			}
            
            if (applySize != 1)
            {
				instance.setScale(applySize);
            }

			instance._colliderOffMode = false;
			instance.burstEffectKind = characterBulletBurstKinds.Default;

            
		}
        return instance;
    }

    /// <summary>
    /// Each weight adds a fraction of the base _damage, so the weights sum rather than multiply.
    /// For example, 100 with buff 0.2, artifact 0.1 and lobby 0 gives 130 before rounding.
    /// </summary>
    protected float getDamage()
    {
        //표준 데미지 = _damage
        
        //버프 데미지 = _damage * buffAttackDamageWeight
        //아츠팩트 데미지 = _damage * ArtifactAttackDamageWeight
        //로비아이템 공격력 += _damage * lobbyItemAttackDamageWeight
        
        
        float applyDamage = _damage;
        applyDamage += _damage * buffAttackDamageWeight;
        applyDamage += _damage * ArtifactAttackDamageWeight;
        applyDamage += _damage * lobbyItemAttackDamageWeight;
        
        applyDamage = CartonUnityHelper.Round(applyDamage);

        return applyDamage;
    }
	
	//		N-way 생성 부분		---Start---
    // Calculate Bullets Vector. NWayBullet 형이 그려지는 방향을 변화시키고자 한다면
    // 중심 투사체 속도 벡터인 CenterSpeedVector와 TargetSpeedVector를 회전시킨다.
    protected void InitNwayBullets(Vector2 centerSpeedVector, float theta, int n, Vector2[] nWaySpeedVector)
    {
        // Angles spread evenly around the centre vector. For n = 3 and theta = 10, the start is
        // -10 degrees, giving -10, 0 and 10. For n = 4, the start is -(2 - 0.5) x 10 = -15, giving
        // -15, -5, 5 and 15. nWaySpeedVector needs at least n entries.
        float radianTheta = (Mathf.PI / 180) * theta;//2π/360 * NwayAngle;
        float startTheta;
        
        if(n % 2 !=0)
        {//n이 홀수인 경우.
            startTheta = -((n / 2) * radianTheta);//움직일 초기 각도 계산.
        }
        else
        {//n이 짝수인 경우.
            startTheta = -((n / 2 - 0.5f) * radianTheta);//움직일 초기 각도 계산.
        }
        for (int i=0; i < n; ++i)
        {
            float cosValue = Mathf.Cos(startTheta); 
            float sinValue = Mathf.Sin(startTheta);
            nWaySpeedVector[i].x = centerSpeedVector.x * cosValue - centerSpeedVector.y * sinValue;
            nWaySpeedVector[i].y = centerSpeedVector.x * sinValue + centerSpeedVector.y * cosValue;
            startTheta += radianTheta;//각도 갱신.
        }

    }


    protected Vector2 rotateBullets(float theta)
    {
        float radianTheta = (Mathf.PI / 180) * theta;
        float cosValue = Mathf.Cos(radianTheta);
        float sinValue = Mathf.Sin(radianTheta);

        // This is the up vector (0, 1) rotated counterclockwise by theta; 90 degrees gives (-1,
        // 0).
        return new Vector2(-sinValue, cosValue);
    }
	//		여기까지	---End---

    #region Action
    public void applyLobbyAttackItem()
    {
        // Assigns rather than adds, so repeated calls keep a single bonus.
        lobbyItemAttackDamageWeight = Constants.WEIGHT_LOBBYITEM_RANDOM_ATKBONUS;
    }

    // 버프아이템 장착시 공격력이 일정시간 증가하는 효과.
    public void attachAttackBuff(float addAttackDamage, float buffLiveTime)
    {
        // A running buff's pending detach is stopped so the new buff restarts the timer; the
        // weight below replaces the old one instead of stacking.
        if (buffAttackDamageWeight != 0)
        {
            StopCoroutine("detachAttackBuff");
        }

        buffAttackDamageWeight = addAttackDamage * 0.01f;

        float bonus;
        // _artifactMgr is null until settingArtifactBonus runs, and until then no artifact bonuses
        // apply.
        if(_artifactMgr && _artifactMgr.getAbility(ArtifactBonusType.BuffItem_atkBuff_atk, out bonus))
        {
            buffAttackDamageWeight += bonus * 0.01f;
        }
        if(_artifactMgr && _artifactMgr.getSetAbility(ArtifactBonusType.BuffItem_atkBuff_atk, out bonus))
        {
            buffAttackDamageWeight += bonus * 0.01f;
        }
        if(_artifactMgr && _artifactMgr.getAbility(ArtifactBonusType.BuffItem_atkBuff_TimeBonus, out bonus))
        {
            buffLiveTime += bonus;
        }
        if(_artifactMgr && _artifactMgr.getSetAbility(ArtifactBonusType.BuffItem_atkBuff_TimeBonus, out bonus))
        {
            buffLiveTime += bonus;
        }
        // Started by name so that the StopCoroutine call above can cancel it.
        StartCoroutine("detachAttackBuff", buffLiveTime);
    }

    IEnumerator detachAttackBuff(float liveTime)
    {
        yield return new WaitForSeconds(liveTime);

        buffAttackDamageWeight = 0;
    }
    #endregion

    #region Disablement
    public void setDisablement(CharacterManagerBase characterMgr)
    {
		// Links the manager's events to isDisableState, which subclass fire loops poll.
		characterMgr.disablementStart += procDisablementStart;
		characterMgr.disablementEnd += procDisablementEnd;
    }

    private void procDisablementStart()
    {
        isDisableState = true;
    }

    private void procDisablementEnd()
    {
        isDisableState = false;
    }
    #endregion

    #region SpriteId
    protected int getSubSpriteId(string subName)
    {
        // Reads the id from the bullet prefab's tk2dSprite, so settingGun must have loaded the
        // prefab first.
        tk2dSprite sprite = _bulletPrefab.GetComponent<tk2dSprite>();

        return sprite.GetSpriteIdByName(subName);
    }
    #endregion
}
