/*
 * Loads a character prefab as a child of this object and caches its HP, attack and artifact
 * components. It also raises the disablement events that guns subscribe to through setDisablement.
 * initProc runs once, on the first enable.
 */
using UnityEngine;
using System;

public class CharacterManagerBase : MonoBehaviour 
{
	public event Action disablementStart;
	public event Action disablementEnd;

    private bool init;

	protected GameObject _character;
	protected CharacterHpBase _characterHp;
	protected CharacterAttackManager _attackMgr;
	protected ArtifactManager _artifactMgr;

	#region OnEnable 관리

	protected virtual void OnEnable()
	{
		if (!init)
		{
			init = true;
			
			initProc();
		}
	}

	protected virtual void initProc()
	{

	}
	#endregion

	protected void loadCharacterInfo(int id, int level)
    {
		_characterHp = GetComponent<CharacterHpBase>();

		_character = getMatchingCharacter(id);

        // The attack and artifact managers are searched for under the new character, while the HP
        // component is taken from this object.
        _attackMgr = _character.GetComponentInChildren<CharacterAttackManager>();

        _artifactMgr = _character.GetComponentInChildren<ArtifactManager>();

	}

	private GameObject getMatchingCharacter(int characterID)
	{
		string prefabName = ManagedAssetNames.getCharacterPrefabName(characterID);
        if(!string.IsNullOrEmpty(prefabName))
        {
			GameObject source = ManagedAssetManager.getAsset(prefabName) as GameObject;
			GameObject characterObj = Instantiate(source) as GameObject;
			characterObj.transform.parent = this.transform;
			// Local offsets: Alonso and Ninja sit 1.2 units down, Princess sits 0.25 up, and any
			// other character sits at the parent's origin.
			Vector3 adjustPosition = Vector3.zero;
			// 플레이어 좌표 이슈로 중력 받으면안되는 캐릭터들 우선 강제조정
			switch(characterID)
			{
			case (int)kindOfCharacter.Alonso:
			case (int)kindOfCharacter.Ninja:
				adjustPosition.x = 0;
				adjustPosition.y = -1.2f;
				break;
			case (int)kindOfCharacter.Princess:
				adjustPosition.x = 0;
				adjustPosition.y = 0.25f;
				break;
			default:
			break;
			}
			characterObj.transform.localPosition = adjustPosition;
			return characterObj;

		}
		// An empty prefab name yields null.
		return null;
	}

	public void procDisablementStart()
	{
		if(disablementStart != null)
		{
			disablementStart();
		}
	}
	public void procDisablementEnd()
	{
		if(disablementEnd != null)
		{
			disablementEnd();
		}
	}
}
