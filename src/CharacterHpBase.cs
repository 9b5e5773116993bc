/*
 * Base health component: HpCur caps at HpMax on every write and reports the 0..1 ratio through
 * changeNotify. Recovery, revival, dodge, shield and invulnerability values come from lobby items
 * and artifact bonuses, mostly as percentages scaled by 0.01. OnEnable runs initProc once and
 * enableProc on every enable, and Hurt and setCharacData are left to subclasses. Shields last a
 * set time and blink through their final second before ShieldOff clears them.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;
using System;
using System.Collections;

public class CharacterHpBase : MonoBehaviour 
{
	[HideInInspector]
	public Action<float> changeNotify;

    private bool init;
	
	//인스펙터 확인용.
	public float HpMax;
	public float HPBonus;
	public float HPLobbyItemBonus;
	public bool useRivivalLobbyItem;
	public int dodgeChance;

	public float unbreakableTime = 1f;

	//인스펙터 확인용
	public float _hpCur;

	protected Collider2D _collider;
	protected ArtifactManager _artifactMgr;

	public float HpCur
	{
		get
		{
			return _hpCur;
		}
		set
		{
			// Only the upper bound is enforced; values below zero pass through.
			_hpCur = value;
			if(HpMax < _hpCur)
			{
				_hpCur = HpMax;
			}
			procChangeNotify();
		}
	}

    public Action hurtAction;

	protected int artifactRevivalCount;
	protected float artifactRevivalHpPercent;

	protected int abilityRevivalCount;
	protected float abilityRevivalHpPercent;

	protected SpriteAniSupport _applyBuffAni;
	protected int shieldDefenceCount;

	protected int ShieldDefenceCount
	{
		get
		{
			return shieldDefenceCount;
		}
		set
		{
			shieldDefenceCount = value;
			
			// Reaching zero hides and releases the shield animation.
			if(shieldDefenceCount == 0)
			{
				if(_applyBuffAni != null)
				{
					_applyBuffAni.Disappear();
					_applyBuffAni = null;
				}
			}
		}
	}

	public void recoveryHp(float recoveryValue)
	{
		// Recovery is a percentage of HpMax: HpMax 200 with recoveryValue 10 adds 20, and each
		// artifact bonus adds its own percentage on top.
		HpCur += HpMax * recoveryValue * 0.01f;

		float bonusPercent;
		if(_artifactMgr && _artifactMgr.getAbility(ArtifactBonusType.BuffItem_hpBuff, out bonusPercent))
		{
			HpCur += HpMax * bonusPercent * 0.01f;
		}
		if(_artifactMgr && _artifactMgr.getSetAbility(ArtifactBonusType.BuffItem_hpBuff, out bonusPercent))
		{
			HpCur += HpMax * bonusPercent * 0.01f;
		}


		if(HpMax < HpCur)
		{
			HpCur = HpMax;
		}
	}
	public void recoveryHpFixed(float recoveryValue)
	{
		// Does nothing once HP is at or below zero, so this method cannot revive.
		if(HpCur <= 0)
		{
			return;
		}

		HpCur += recoveryValue;
		if(HpMax < HpCur)
		{
			HpCur = HpMax;
		}
	}

	#region OnEnable 관리
	protected virtual void OnEnable()
	{
		// initProc runs only on the first enable, after the collider has been cached.
		if (!init)
        {
			init = true;

			_collider = collider2D;
            initProc(); 
        }

		enableProc();
		
	
    }

	protected virtual void initProc()
	{
		
	}

	protected virtual void enableProc()
	{
		
	}

	#endregion
	
	public virtual void Hurt(float damage)
	{
		
	}


	public virtual void setCharacData(int id, int level)
	{
	}
    
	#region Artifact

	public void applyLobbyHpItem()
	{
		HPLobbyItemBonus += Constants.WEIGHT_LOBBYITEM_RANDOM_HPBONUS;
	}

	public void applyLobbyRivivalItem()
	{
		useRivivalLobbyItem = true;
	}
	public void applyLobbyDodgeChance()
	{
		// Each call adds 25, so repeated calls stack.
		dodgeChance += 25;
	}

	public virtual void setArtifactBonus(ArtifactManager artifactMgr)
	{
		float bonus;

		_artifactMgr = artifactMgr;

		//체력
		HPBonus = 0f;
		// HPBonus is reset before summing, but unbreakableTime below is added to its current
		// value, so repeated calls raise it further.
		if(artifactMgr.getAbility(ArtifactBonusType.HpBonus, out bonus))
		{
			HPBonus += bonus * 0.01f;
		}
		if(artifactMgr.getSetAbility(ArtifactBonusType.HpBonus, out bonus))
		{
			HPBonus += bonus * 0.01f;
		}

		//UnbreakableTimeBonus
		if(artifactMgr.getAbility(ArtifactBonusType.UnbreakableTimeBonus, out bonus))
		{
			unbreakableTime += bonus;
		}
		if(artifactMgr.getSetAbility(ArtifactBonusType.UnbreakableTimeBonus, out bonus))
		{
			unbreakableTime += bonus;
		}
	}

	protected void dodgeChanceAction()
	{
		
	}

	public void setRevival(int applyCount, float applyValue)
	{
		artifactRevivalCount = applyCount;
		artifactRevivalHpPercent = applyValue * 0.01f;

		float bonus;
		if(_artifactMgr && _artifactMgr.getAbility(ArtifactBonusType.BuffItem_reviveBuff_Count, out bonus))
		{
			// The int cast truncates fractional bonuses.
			artifactRevivalCount += (int)bonus;
		}
		if(_artifactMgr && _artifactMgr.getSetAbility(ArtifactBonusType.BuffItem_reviveBuff_Count, out bonus))
		{
			artifactRevivalCount += (int)bonus;
		}

		if(_artifactMgr && _artifactMgr.getAbility(ArtifactBonusType.BuffItem_reviveBuff_Value, out bonus))
		{
			artifactRevivalHpPercent += bonus * 0.01f;
		}
		if(_artifactMgr && _artifactMgr.getSetAbility(ArtifactBonusType.BuffItem_reviveBuff_Value, out bonus))
		{
			artifactRevivalHpPercent += bonus * 0.01f;
		}

		//거의 없겤ㅋ
		if(1 <= artifactRevivalHpPercent)
		{
			// Capped at 1, which is full HP: a value of 50 plus a bonus of 60 gives 1.1, which
			// becomes 1.
			artifactRevivalHpPercent = 1;
		}
	}

	#endregion
	
	#region Buff

	/// <summary>
	/// 쉴드 켜짐. 기존에 켜져 있으면 초기화 개념으로 동작. 중첩 사용 안함.
	/// </summary>
	/// <param name="applyCount">Apply count.</param>
	/// <param name="buffLiveTime">Buff live time.</param>
	/// <param name="_buffAni">Buff ani.</param>
	public void ShieldOn(int applyCount, float buffLiveTime, SpriteAniSupport _buffAni)
	{
		// Re-applying cancels the pending ShieldOff and hides the old animation. The count set
		// below replaces the old count rather than adding to it.
		if(ShieldDefenceCount != 0)
		{
			StopCoroutine ("ShieldOff");
			if (_applyBuffAni != null)
			{
				_applyBuffAni.Disappear ();
			}
		}

		float bonus;
		if(_artifactMgr && _artifactMgr.getAbility(ArtifactBonusType.BuffItem_shieldBuff_Count, out bonus))
		{
			applyCount += (int)bonus;
		}
		if(_artifactMgr && _artifactMgr.getSetAbility(ArtifactBonusType.BuffItem_shieldBuff_Count, out bonus))
		{
			applyCount += (int)bonus;
		}
		if(_artifactMgr && _artifactMgr.getAbility(ArtifactBonusType.BuffItem_shieldBuff_TimeBonus, out bonus))
		{
			buffLiveTime += bonus;
		}
		if(_artifactMgr && _artifactMgr.getSetAbility(ArtifactBonusType.BuffItem_shieldBuff_TimeBonus, out bonus))
		{
			buffLiveTime += bonus;
		}

		_applyBuffAni = _buffAni;
		// If the count ends up at 0, the setter hides the new animation at once.
		ShieldDefenceCount = applyCount;
		StartCoroutine ("ShieldOff", buffLiveTime);
	}

	protected IEnumerator ShieldOff(float liveTime)
	{
		// Waits all but the last second, which is spent blinking.
		yield return new WaitForSeconds (liveTime - 1);

		//버프 종료 직전 깜박깜박.

		float curUnbreakableTime = 1;
		if(_applyBuffAni == null || _applyBuffAni.renderer == null)
		{
			yield return new WaitForSeconds (curUnbreakableTime);
			ShieldDefenceCount = 0;
			yield break;
		}
		Renderer _renderer = _applyBuffAni.renderer;

		// Toggles the renderer every 0.1 seconds for about one second, and stops early if the
		// renderer is destroyed.
		while(curUnbreakableTime >= 0f)
		{
			if(_renderer == null)
			{
				break;
			}
			_renderer.enabled = !_renderer.enabled;
			curUnbreakableTime -= 0.1f;
			yield return new WaitForSeconds (0.1f);
		}
			
		ShieldDefenceCount = 0;
	}

	#endregion

	#region Interface
	private void procChangeNotify()
	{
		if(changeNotify != null)
		{
			// HpMax 0 with HP 0 gives 0/0 = NaN, which is reported as full (1).
			float rate = Mathf.Clamp01(_hpCur / HpMax);
			if(float.IsNaN(rate))
			{
				rate = 1;
			}
			changeNotify(rate);
		}
	}
	#endregion
}
