/*
 * Builds a character's attack parts from its id, level and equipped weapons: a gun, up to two
 * weapon slots and a burst. setAttackData runs setup in a fixed order. Each weapon component is
 * added at runtime to a slot object chosen by weapon id. Later calls such as setArtifactBonus,
 * setDisablement and characterHurtAction use _gun and _burst without null checks, so setAttackData
 * must come first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CharacterAttackManager : MonoBehaviour
{
	public GameObject burstObj;
	public List<GameObject> weaponObjList;
	public GameObject gunObj;

	CharacterBurst _burst;
	CharacterGunBase _gun;
	CharacterWeaponBase[] _weapons;

	int characId;
	int characLevel;
	PlayerInventory[] _equipWeapon;

	gameTag ownerTag;

	void OnEnable()
	{
		if (_weapons == null)
		{
			// Two slots are allocated here; the slot loops below run to WEAPON_SLOT_COUNT and rely
			// on the array being at least that long.
			_weapons = new CharacterWeaponBase[2];
		}
	}

	void checkAttackObject()
	{
	}


	public void setAttackData(int _id, int _level, gameTag ownerTag, PlayerInventory[] _equipInfo)
	{
		characId = _id;
		characLevel = _level;
		_equipWeapon = _equipInfo;
		this.ownerTag = ownerTag;

		checkAttackObject();
		setAttackObjects();

		// && binds tighter than ||, so the gun is disabled for a player under player test with
		// notUsePlayerGun, or for an enemy under enemy test with notUseEnemyGun.
		if (ownerTag == gameTag.Player
			&& TestModule.In.usingTest(TestType.Player)
			&& TestModule.In.notUsePlayerGun
			|| ownerTag == gameTag.Enemy
			&& TestModule.In.usingTest(TestType.Enemy)
			&& TestModule.In.notUseEnemyGun)
		{
			_gun.enabled = false;
		}
	}

	public void setArtifactBonus(ArtifactManager artifactMgr)
	{
		_gun.settingArtifactBonus(artifactMgr);

		for (int i = 0; i < Constants.WEAPON_SLOT_COUNT; i++)
		{
			if (_weapons[i] == null)
				continue;

			_weapons[i].settingArtifactBonus(artifactMgr);
		}

		_burst.settingArtifactBonus(artifactMgr);

		// 비행기 탑승, 버스트 보스
		SuperBurstAction action = FindObjectOfType<SuperBurstAction>(); 
		action.settingArtifactBonus(artifactMgr); 

		// 버스트 모드 지속 시간 증가
		PlayerBurstModeChecker.settingArtifactBonus(artifactMgr); 
	}

	public void setDisablement(CharacterManagerBase characterMgr)
	{
		for (int i = 0; i < Constants.WEAPON_SLOT_COUNT; i++)
		{
			if (_weapons[i] != null)
			{
				_weapons[i].setDisablement(characterMgr);
			}
		}

		_gun.setDisablement(characterMgr);
	}

	void setAttackObjects()
	{
		// Gun, both weapon slots and burst are set up before the burst-mode checker is told about
		// this character.
		setGun(characId, characLevel);
		setWeapon(0);
		setWeapon(1);
		setBurst(characId);

		PlayerBurstModeChecker.setBurstData(ownerTag, characId);  
	}

	void setBurst(int id)
	{
		_burst = burstObj.GetComponent<CharacterBurst>();
		_burst.settingBurst(ownerTag, id, this);

		if (LobbyItemManager.checkPurchaedLobbyItem(LobbyItemType.BurningSoul))
		{
			_burst.applyLobbyItem(); 
		}
	}

	void setGun(int _id, int _level)
	{
		_gun = gunObj.GetComponent<CharacterGunBase>();

		CharacterLevelUpInformation charLvupInfo = CharacterLevelUpXml.getCharacterLevelUp(_id, _level);
		int powerUpCount = 0;
		// Outside pve the stored power gauge is ignored and the gun starts at zero power-ups.
		if (SceneManager.getMode() == GameMode.pve)
		{
			powerUpCount = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameBuffPowerGage);
		}

		if (LobbyItemManager.checkPurchaedLobbyItem(LobbyItemType.MaxPower))
		{
			// MaxPower overrides the gauge and writes it back, e.g. a pve gauge of 1 becomes 3.
			powerUpCount = 3;
			PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameBuffPowerGage, powerUpCount);
		}

		if (LobbyItemManager.checkPurchaedLobbyRandomItem(LobbyRandomItemType.AttackPotion))
		{
			_gun.applyLobbyAttackItem(); 
		}

		_gun.settingGun(ownerTag, _id, charLvupInfo.attackPower, powerUpCount);
	}

	void setWeapon(int index)
	{
		PlayerInventory weaponInfo =_equipWeapon[index];

		if (weaponInfo == null)
		{
			return;
		}

		equipedWeapon(weaponInfo.index, index);

		weaponBaseInfo weaponBase = null;
		if (TestModule.In.player_weapons[index].usingTestWeaponBaseInfo)
		{
			// The test info object is edited in place, so its id and grade take the equipped
			// weapon's values.
			weaponBase = TestModule.In.player_weapons[index]._weaponBaseInfo;

			weaponBase._id = weaponInfo.index;
			weaponBase._grade = weaponInfo.equipmentGrade;
		}
		else
		{
			weaponBase = WeaponBaseInfoContainer.Instance.getWeaponBaseInfo(weaponInfo.index, weaponInfo.equipmentGrade);

			// The component was already added to the slot object above, so returning here leaves
			// it unconfigured.
			if (weaponBase == null)
			{
				return;
			}
		}

		_weapons[index].settingWeapon(ownerTag, index, weaponInfo, weaponBase);

		if (LobbyItemManager.checkPurchaedLobbyRandomItem(LobbyRandomItemType.AttackPotion))
		{
			_weapons[index].applyLobbyAttackItem();
		}
	}

	void equipedWeapon(int _id, int _index)
	{
		Type script = WeaponDefinition.getWeaponComponent((KindOfWeapon)_id);
		string assetName = WeaponDefinition.getWeaponAssetName((KindOfWeapon)_id);

		if(_weapons == null)
			_weapons = new CharacterWeaponBase[Constants.WEAPON_SLOT_COUNT];

		if (script != null && !string.IsNullOrEmpty(assetName))
		{
			// Adds a new component on every call, so calling this twice for one slot leaves two
			// components on that object.
			CharacterWeaponBase weaponComponent = weaponObjList[_index].AddComponent(script) as CharacterWeaponBase;

			if(!string.IsNullOrEmpty(assetName))
				weaponComponent.weaponBullet = ManagedAssetManager.getAsset(assetName, typeof(WeaponBullet)) as WeaponBullet;

			_weapons[_index] = weaponComponent;
		}
	}

	public void characterHurtAction()
	{
		_gun.lossPower();
	}
}
