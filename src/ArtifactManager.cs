/*
 * Equips artifacts and turns their bonuses into stat lookups and timed effects. setArtifactData
 * takes the equipped artifacts and weapons, resolves each artifact id through ArtifactContainer
 * into a per-slot array, and starts one procCreative coroutine per kept "creative" artifact. The
 * getAbility and getSetAbility methods sum bonuses from that slot array. Repeating creative
 * effects stage values in BuffManager and apply them on a timer. setDisablement hooks the
 * character's disablement events so repeating ticks are skipped while disabled.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ArtifactManager : MonoBehaviour
{
	PlayerInventory[] _equipArtifact;
	PlayerInventory[] _equipWeapon;
	/// <summary>
	/// Indexed by equip slot; an entry stays null for an empty slot, an unknown id, or a creative
	/// artifact that lost to a kept one of the same type, so such slots add nothing in the getters.
	/// </summary>
	ArtifactBaseInfo[] _artifactData;

	GameMode mode;

	int characId;
	bool isDisableState;
	/// <summary>
	/// Set by the first disablement end in pvp; nothing shown resets it, so that restart happens at
	/// most once per instance.
	/// </summary>
	bool useArtifactAbility;

	/// <summary>
	/// Stays null until a creative artifact is seen, and holds at most one entry per ability type.
	/// </summary>
	List<ArtifactActiveInfo> runActiveList;

	public void setArtifactData(PlayerInventory[] _equipInfo, PlayerInventory[] _weapons)
	{
		_equipArtifact = _equipInfo;
		_equipWeapon = _weapons;

		mode = SceneManager.getMode();

		// Sized by slot count, so _equipInfo must not be longer than ARTIFACT_SLOT_COUNT or
		// setArtifactInfo writes past the end.
		_artifactData = new ArtifactBaseInfo[Constants.ARTIFACT_SLOT_COUNT];

		if (_equipInfo != null)
			for (int i = 0; i < _equipInfo.Length; i++)
			{
				if (_equipInfo[i] == null)
					continue;

				setArtifactInfo(i, _equipInfo[i].index);
			}

		RunArtifactActiveAbility(); 

		// Each started coroutine already holds its own entry, so clearing the list does not stop
		// them; later RunArtifactActiveAbility calls then find an empty list.
		if(runActiveList != null)
		{
			runActiveList.Clear();
		}
	}

	//desabled상태에 들어가면 생성형 아티팩트 능력 정지, 해제되면 다시 시작 
	//적용 모드는 pvp 전용
	public void setDisablement(CharacterManagerBase characterMgr)
	{
		// The start handler only raises a flag that the repeating coroutines check; it stops no
		// coroutine.
		characterMgr.disablementStart += procDisablementStart;
		characterMgr.disablementEnd += procDisablementEnd;
	}

	void procDisablementStart()
	{
		isDisableState = true;
	}

	void procDisablementEnd()
	{
		isDisableState = false;

		if (!useArtifactAbility && mode == GameMode.pvp)
		{
			useArtifactAbility = true;

			RunArtifactActiveAbility(); 
		}
	}

	void RunArtifactActiveAbility()
	{
		// In the lobby no creative effect is started.
		if(Application.loadedLevelName.Equals(SceneNames.Lobby.ToString()))
		{
			return; 
		}

		//아티팩트 미보유
		if(null == runActiveList)
		{
			return; 
		}

		for(int i = 0; i < runActiveList.Count; i++)
		{
			if(null == runActiveList[i])
			{
				continue; 
			}
			StartCoroutine("procCreative", runActiveList[i]);  
		}
	}


	void setArtifactInfo(int index, int id)
	{
		// A non-positive id marks an empty slot.
		if (id <= 0)
		{
			return;
		}

		ArtifactBaseInfo info = ArtifactContainer.Instance.get(id);

		if (info == null)
		{
			StringBuilder err = new StringBuilder();
			err.AppendFormat("index({0}), id({1})", index, id);


			return;
		}

		if (info.isCreative())
		{
			if (runActiveList == null)
			{ 
				runActiveList = new List<ArtifactActiveInfo>();
			}

			ArtifactActiveInfo data = getActiveInfo(info);
			if (data == null)
			{
				return;
			}

			// A same-type entry is replaced only if the new one is no worse in every field:
			// createTime not longer, maintainTime and param1 to param3 not smaller. Example: kept
			// createTime 10 with param1 50, new createTime 8 with param1 60 and the rest equal, so
			// the old entry is removed and the new one added; with createTime 12 the new one is
			// dropped and its slot stays null.
			bool addable = true;
			for (int i = 0; i < runActiveList.Count; i++)
			{
				ArtifactActiveInfo runningInfo  = runActiveList[i];

				if (runningInfo.type == data.type)
				{
					if (data.createTime > runningInfo.createTime)
					{
						addable = false; 
					}

					if (runningInfo.maintainTime > data.maintainTime)
					{
						addable = false;
					}

					if (runningInfo.param1 > data.param1)
					{
						addable = false; 
					}
					if (runningInfo.param2 > data.param2)
					{
						addable = false;
					}
					if (runningInfo.param3 > data.param3)
					{
						addable = false;
					}

					if (addable)
					{
						runActiveList.Remove(runningInfo);
						break;
					}
				}
			}

			if (addable)
			{
				_artifactData[index] = info;
				runActiveList.Add(data); 
			}
		}
		else
		{
			_artifactData[index] = info; 
		}
	}

	ArtifactActiveInfo getActiveInfo(ArtifactBaseInfo data)
	{
		float active = 0; 

		// The checks short-circuit, so the first bonus type present in this order supplies the
		// value, which is then used as an id for the active info.
		if(data.getValue(ArtifactBonusType.CreateShield, out active) || 
		   data.getValue(ArtifactBonusType.CreateAtk, out active)    || 
		   data.getValue(ArtifactBonusType.CreateHp, out active)     ||
		   data.getValue(ArtifactBonusType.CreateRevive, out active) ||
		   data.getValue(ArtifactBonusType.CreateCharacScoreBonus, out active) ||
		   data.getValue(ArtifactBonusType.CreateCharacGoldBonus, out active) ||
		   data.getValue(ArtifactBonusType.CreateRemoveBonus, out active) ||
		   data.getValue(ArtifactBonusType.CreateBurstBonus, out active))
		{
			return ArtifactContainer.Instance.getActiveInfo((int)active); 
		}

		return null; 
	}

	/// <summary>
	/// Sums one bonus type over all filled slots; e.g. 5 in slot 0 and 3 in slot 2 give 8 and true,
	/// and no match gives 0 and false.
	/// </summary>
	public bool getAbility(ArtifactBonusType type, out float value)
	{
		float v = 0;
		value = 0f;

		bool isSet = false;
		for (int i = 0; i < _artifactData.Length; i++)
		{
			if (_artifactData[i] == null)
				continue;

			if (_artifactData[i].getValue(type, out v))
			{
				value += v;
				isSet = true;
			}
		}

		return isSet;
	}

	public bool getSetAbility(int weaponId, ArtifactBonusType type, out float value)
	{
		float v = 0;
		value = 0f;

		bool isSet = false;
		for (int i = 0; i < _artifactData.Length; i++)
		{
			if (_artifactData[i] == null)
				continue;

			// Only artifacts whose set weapon is the given id count toward the sum.
			if(_artifactData[i].setWeaponId != weaponId)
				continue;

			if (_artifactData[i].getSetValue(type, out v))
			{
				value += v;
				isSet = true;
			}
		}

		return isSet;
	}

	public bool getSetAbility(ArtifactBonusType type, out float value)
	{
		float v = 0;
		value = 0f;

		bool isSet = false;
		for (int i = 0; i < _artifactData.Length; i++)
		{
			if (_artifactData[i] == null)
				continue;

			bool isSameSetWeapon = false;
			// _equipWeapon must be non-null here; an artifact counts if its set weapon id matches
			// any equipped weapon's index.
			foreach (PlayerInventory weapon in _equipWeapon)
			{
				if (weapon == null)
					continue;

				if (_artifactData[i].setWeaponId == weapon.index)
				{
					isSameSetWeapon = true;
				}
			}

			if(!isSameSetWeapon)
				continue;

			if (_artifactData[i].getSetValue(type, out v))
			{
				value += v;
				isSet = true;
			}
		}

		return isSet;
	}

	//생성형 아티팩트 능력
	IEnumerator<WaitForSeconds> procCreative(ArtifactActiveInfo data)
	{
		// Hp, shield and attack loop forever on a createTime period until the coroutine is
		// stopped; the other types act once and end.
		switch (data.type)
		{
			case ArtifactBonusType.CreateHp:
				{
					while (true)
					{
						yield return new WaitForSeconds(data.createTime);
						// A tick that falls inside disablement is skipped, but the timer keeps
						// running, so the next try comes one full period later.
						if (isDisableState)
							continue;

						//hp 채우기 
						BuffManager.setHpBuff(data.param1);
						BuffManager.ApplyBuff(BuffType.hpBuff, false);
					}
				}

			case ArtifactBonusType.CreateShield:
				{
					while (true)
					{
						yield return new WaitForSeconds(data.createTime);
						if (isDisableState)
							continue;

						BuffManager.setShieldBuff((int)data.param1, data.maintainTime);
						BuffManager.ApplyBuff(BuffType.shieldBuff, false);
					}
				}

			case ArtifactBonusType.CreateAtk:
				{
					while (true)
					{
						yield return new WaitForSeconds(data.createTime);
						if (isDisableState)
							continue;

						BuffManager.setAtkBuff(data.param1, data.maintainTime);
						BuffManager.ApplyBuff(BuffType.atkBuff, false);
					}
				}

			case ArtifactBonusType.CreateRevive:
				{
					BuffManager.setReviveBuff((int)data.param1, data.param2);
					BuffManager.ApplyBuff(BuffType.reviveBuff, false);

					break;
				}

			case ArtifactBonusType.CreateCharacScoreBonus:
				{
					//data.param1 캐릭터 고유 Id
					//data.param2 점수 보너스 (0.01퍼센트만큼 곱해줌)
					WeaponBulletSupportCenter.In.artifactScoreBonusCharacId = (int)data.param1;
					// param2 is scaled by 0.01, e.g. 150 becomes 1.5.
					WeaponBulletSupportCenter.In.artifactScoreBonus = data.param2 * 0.01f;
				}
			break;

			case ArtifactBonusType.CreateCharacGoldBonus:
				{
				}break; 

			case ArtifactBonusType.CreateRemoveBonus:
				{
					//data.param1 캐릭터 고유 Id
					ScoreManager.setRemoveBulletScoreBonusArtifact((int)data.param1, data.param2);  
				}break;
			case ArtifactBonusType.CreateBurstBonus:
				{
					//data.param1 아티팩트 넘버 
					PlayerBurstModeChecker.settingArtifactBurstBonus((int)data.param1);  
				}break; 
		}
	}
}
