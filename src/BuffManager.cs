/*
 * Applies player buffs through a static facade over one scene instance. Callers stage an item
 * value with a static set method, which raises a use flag, and then call ApplyBuff. ApplyBuff
 * optionally shows a pickup icon and dispatches to the matching buff method. That method uses the
 * staged value once, clears the flag, and otherwise falls back to built-in defaults. Character
 * references come from referenceCheck or precedenceReference and must be set before buffs that
 * touch hp, gun or weapons. OnEnable loads the pooled effect prefab used by PlayBuffAni.
 */
using UnityEngine;

public class BuffManager : MonoBehaviour
{
	CharacterHpBase _characterHp;
	CharacterGunBase _characterGun;
	CharacterWeaponBase[] _playerWeapons; 

	GameObject _unbreakableBuffPrefab;
	GameObject _unbreakableBuffObj;
	SpriteAniSupport _buffPrefab;

	/// <summary>
	/// Filled lazily by each static entry point through FindObjectOfType, so the first BuffManager
	/// found serves all static calls.
	/// </summary>
	static BuffManager instance;

	//임시 필살기 관련, 아이템
	bool useItemHp = false;
	/// <summary>
	/// Default amounts and durations, used whenever no staged item value is pending for that buff.
	/// </summary>
	float buff_HpValue = 20.0f;
	float buff_ItemHpValue;
	bool useItemAtk = false;
	float buff_AtkValue = 20.0f;
	float buff_AtkLiveTime = 5.0f;
	float buff_ItemAtkValue;
	float buff_ItemAtkLiveTime;

	bool useItemshield = false;
	int buff_shieldValue = 5;
	float buff_shieldLiveTime = 5.0f;
	int buff_ItemShieldValue;
	float buff_ItemshieldLiveTime;

	bool useItemGoldBonus = false;
	int buff_goldBonusValue = 2;
	float buff_goldBonusLiveTime = 10.0f;
	int buff_ItemGoldBonusValue;
	float buff_ItemGoldBonusLiveTime;

	bool useItemScoreBonus = false;
	int buff_scoreBonusValue = 2;
	float buff_scoreBonusLiveTime = 10.0f;
	int buff_ItemScoreBonusValue;
	float buff_ItemScoreBonusLiveTime;

	bool useItemRevive = false;
	int buff_ItemReviveCount;
	float buff_itemReviveValue;

	UIIngameFxObtainedItemPool buffUI;

	void OnEnable()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(BuffManager)) as BuffManager;
		}

		// The setup runs on the shared instance, which may be a different object than the one
		// being enabled.
		instance.LoadPrefab();

		instance.ObjectPooling(); 

		instance.buffUI = FindObjectOfType<UIIngameFxObtainedItemPool>(); 
	}

	void LoadPrefab()
	{
		_buffPrefab = ManagedAssetManager.getAsset(ManagedAssetNames.BuffEffect, typeof(SpriteAniSupport)) as SpriteAniSupport;
	}

	void ObjectPooling()
	{
		_buffPrefab.CreatePool(); 
	}

	public static void ApplyBuff(BuffType _type, bool showBuffUI = true)
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(BuffManager)) as BuffManager;
		}

		// Artifact effects pass false, so only callers using the default show the pickup icon.
		if (showBuffUI)
			instance.ApplyBuffUIProc(_type);

		instance.ApplyBuffProc(_type); 
	}

	void ApplyBuffProc(BuffType applyItemKind)
	{
		switch (applyItemKind)
		{
			case BuffType.powerBuff:
				powerBuff();
				break;

			case BuffType.shieldBuff:
				shieldBuff();
				break;

			case BuffType.hpBuff:
				hpBuff();
				break;

			case BuffType.atkBuff:
				atkBuff();
				break;

			case BuffType.burstBuff:
				burstBuff();
				break;

			case BuffType.GoldBonusBuff:
				GoldBonusBuff();
				break;

			case BuffType.ScoreBonusBuff:
				ScoreBonusBuff();
				break;

			case BuffType.reviveBuff:
				reviveBuff();
				break;
		}
	}

	void ApplyBuffUIProc(BuffType _type)
	{
		if (buffUI != null)
		{
			// Types without a case below, such as reviveBuff, show the Soul kind.
			DropItemKind kind = DropItemKind.Soul; 
			switch (_type)
			{
				case BuffType.atkBuff:
					kind = DropItemKind.atk;
					break;
				case BuffType.burstBuff:
					kind = DropItemKind.burst;
					break;
				case BuffType.GoldBonusBuff:
					kind = DropItemKind.goldBonus;
					break;
				case BuffType.hpBuff:
					kind = DropItemKind.hp;
					break;
				case BuffType.powerBuff:
					kind = DropItemKind.PowerUp;
					break;
				case BuffType.ScoreBonusBuff:
					kind = DropItemKind.scoreBonus;
					break;
				case BuffType.shieldBuff:
					kind = DropItemKind.shield;
					break;
			}

			buffUI.popItem(kind); 
		}
	}

	public static void precedenceReference(CharacterHpBase characterHp)
	{
		// Sets only the hp reference; referenceCheck also fills the gun and weapon references.
		instance._characterHp = characterHp;
	}

	public static void referenceCheck(GameObject playerObj)
	{
		instance._characterHp = playerObj.GetComponentInChildren<CharacterHpBase>();
		instance._characterGun = playerObj.GetComponentInChildren<CharacterGunBase>();
		// Collects every weapon component under the player, and atkBuff buffs each of them.
		instance._playerWeapons = playerObj.GetComponentsInChildren<CharacterWeaponBase>();
	}

	public void GMunbreakableBuff()
	{
		unbreakableBuff();
	}

	public void unbreakableBuff()
	{
		pveCharacterHp _pveCharacterHp = FindObjectOfType<pveCharacterHp>();

		// Each call flips immortality, so calls alternate between spawning the effect and
		// destroying it.
		_pveCharacterHp.noDie = !_pveCharacterHp.noDie;

		if (_pveCharacterHp.noDie)
		{
			if (_unbreakableBuffPrefab != null)
			{
				_unbreakableBuffObj = Instantiate(_unbreakableBuffPrefab) as GameObject;
				_unbreakableBuffObj.transform.parent = _pveCharacterHp.transform;
				_unbreakableBuffObj.transform.localPosition = Vector3.zero;
			}
		}
		else
		{
			if (_unbreakableBuffObj != null)
				Destroy(_unbreakableBuffObj);
		}
	}

	public void powerBuff()
	{
		_characterGun.gainPower();
	}

	//hp 회복 버프 수치 설정 (아이템)
	public static void setHpBuff(float hpValue)
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(BuffManager)) as BuffManager;
		}

		// Staging only; nothing changes until ApplyBuff consumes the value, and a second set
		// before that overwrites the first.
		instance.useItemHp = true;

		instance.buff_ItemHpValue = hpValue;
	}

	//HP 회복 버프
	public void hpBuff()
	{
		float _hp = buff_HpValue;

		// A staged value is used once, e.g. after setHpBuff(35) the next hpBuff heals 35 and the
		// one after heals the default 20.
		if (useItemHp)
		{
			useItemHp = false;
			_hp = buff_ItemHpValue;
		}

		_characterHp.recoveryHp(_hp);
	}

	//죽음 방어막 버프 활성화(아이템)
	public static void setReviveBuff(int reviveCount, float reviveValue)
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(BuffManager)) as BuffManager;
		}

		int gameBuffRevivalCount = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameBuffRevivalCount);
		// A negative stored count means no revival count has been recorded yet. Otherwise the
		// stored count wins, e.g. stored 2 and item 3 gives 2.
		if(gameBuffRevivalCount < 0)
		{
			//상태에 진입전 아이템을 발동한 경우 
			PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameBuffRevivalCount, reviveCount); 
		}
		else
		{
			//아이템 발동 이전 이미 상태에 진입한 경우
			reviveCount = gameBuffRevivalCount;
		}

		instance.useItemRevive = true;
		instance.buff_ItemReviveCount = reviveCount;
		instance.buff_itemReviveValue = reviveValue;
	}

	//죽음 방어막 회복 버프
	public void reviveBuff()
	{
		// Unlike the other buffs there is no default here; the staged fields are used even when
		// the flag is already clear.
		int _buffCount = buff_ItemReviveCount;
		float _reviveAmount = buff_itemReviveValue ;

		if (useItemRevive)
		{
			useItemRevive = false;
		}

		_characterHp.setRevival(_buffCount, _reviveAmount);
	}

	//쉴드 버프 활성화
	public static void setShieldBuff(int shieldValue, float lifeTime)
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(BuffManager)) as BuffManager;
		}

		instance.useItemshield = true;
		instance.buff_ItemShieldValue = shieldValue;
		instance.buff_ItemshieldLiveTime = lifeTime;
	}

	//쉴드 버프
	public void shieldBuff()
	{
		// Returning early leaves any staged shield value pending for the next shieldBuff call.
		if (_characterHp == null || _characterHp.HpCur <= 0.0f)
			return;

		// The spawned effect is handed to ShieldOn together with the shield amount and duration.
		SpriteAniSupport eff = PlayBuffAni(BuffType.shieldBuff);

		int _shieldValue = buff_shieldValue;
		float _liveTime = buff_shieldLiveTime;

		if (useItemshield)
		{
			useItemshield = false;
			_shieldValue = buff_ItemShieldValue;
			_liveTime = buff_ItemshieldLiveTime;
		}

		_characterHp.ShieldOn(_shieldValue, _liveTime, eff);
	}

	//공격 버프 활성화 (아이템)		
	public static void setAtkBuff(float atkValue, float lifeTime)
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(BuffManager)) as BuffManager;
		}

		instance.useItemAtk = true;
		instance.buff_ItemAtkValue = atkValue;
		instance.buff_ItemAtkLiveTime = lifeTime;
	}

	//공격 버프
	public void atkBuff()
	{
		float _atkValue = buff_AtkValue;
		float _liveTime = buff_AtkLiveTime;

		if (useItemAtk)
		{
			useItemAtk = false;
			_atkValue = buff_ItemAtkValue;
			_liveTime = buff_ItemAtkLiveTime;
		}

		if (_characterGun != null)
			_characterGun.attachAttackBuff(_atkValue, _liveTime);

		// The same amount and duration go to the gun and to every collected weapon.
		if (_playerWeapons != null && _playerWeapons.Length > 0)
		{
			for (int i = 0; i < _playerWeapons.Length; i++)
			{
				_playerWeapons[i].attachAttackBuff(_atkValue, _liveTime);
			}
		}
	}

	//Gold 보너스 버프
	public void GoldBonusBuff()
	{
		int _buffValue = buff_goldBonusValue;
		float _liveTime = buff_goldBonusLiveTime;
		// Gold and score bonuses use the same one-shot staging pattern, with defaults of 2 for 10
		// seconds.
		if (useItemGoldBonus)
		{
			useItemGoldBonus = false;
			_buffValue = buff_ItemGoldBonusValue;
			_liveTime = buff_ItemGoldBonusLiveTime;
		}

		GoldManager.ApplyGoldBonusItem(_buffValue, _liveTime);
	}

	//Score 보너스 버프
	public void ScoreBonusBuff()
	{
		int _buffValue = buff_scoreBonusValue;
		float _liveTime = buff_scoreBonusLiveTime;
		if (useItemScoreBonus)
		{
			useItemScoreBonus = false;
			_buffValue = buff_ItemScoreBonusValue;
			_liveTime = buff_ItemScoreBonusLiveTime;
		}

		ScoreManager.ApplyScoreBonusItem(_buffValue, _liveTime);
	}

	//버스트 버프
	public void burstBuff()
	{
		PlayerBurstModeChecker.addBurst();
	}

	#region PlayBuffAnimation
	SpriteAniSupport PlayBuffAni(BuffType type)
	{
		// Without a loaded prefab no effect is spawned and callers receive null.
		if (_buffPrefab == null)
		{
			return null;
		}

		SpriteAniSupport buffAni = null;

		if (type == BuffType.shieldBuff)
		{
			buffAni = _buffPrefab.Spawn();
			buffAni.transform.parent = _characterHp.transform;
			buffAni.transform.localPosition = Vector3.zero;

			buffAni.DefaultPlay();
		}
		else if (type == BuffType.reviveBuff)
		{
			// Revive uses a separate pooled asset and activates the spawned object itself.
			SpriteAniSupport original = ManagedAssetManager.getAsset(ManagedAssetNames.BurstSoul,
			                                                         typeof(SpriteAniSupport)) as SpriteAniSupport;
			buffAni = original.Spawn();
			buffAni.gameObject.SetActive(true); 
			buffAni.transform.parent = _characterHp.transform;
			buffAni.transform.localPosition = Vector3.zero;
			
			buffAni.DefaultPlay();
		}
		else
		{
			buffAni = _buffPrefab.Spawn();
			buffAni.transform.parent = _characterHp.transform;
			buffAni.transform.localPosition = Vector3.zero;

			// Other types load an animation whose name is the BuffType member name.
			buffAni.Load(type.ToString(), gameSortingLayers.buff, true); 
		}

		return buffAni;
	}

	public static void AttachPlayBuffAni(BuffType type)
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(BuffManager)) as BuffManager;
		}

		// Only reviveBuff plays here; other types are ignored.
		if (type == BuffType.reviveBuff)
		{
			instance.PlayBuffAni(type);
		}
	}
	#endregion
}
