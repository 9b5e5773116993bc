/*
 * Inspector-driven test settings that stand in for player and enemy loadouts. usingTest gates each
 * TestType behind a master switch. The Get methods turn the inspector's weapon and artifact
 * entries into PlayerInventory arrays sized by the slot constants. The artifact method also
 * refreshes the matching entries in artifactDescriptions.
 */
using UnityEngine;

public class TestModule : MonoBehaviour {


	static TestModule instance;
	
	public  static TestModule In
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(TestModule)) as TestModule;
			}
			
			return instance;
		}
	}

	/// <summary>
	/// One flag per TestType, indexed by the enum value, with Max setting the length.
	/// </summary>
	public bool[] usingTestTypeList = new bool[(int)TestType.Max];

	public bool usingTestMode = false;


	#region Phase 1
	public kindOfCharacter player_id;
	public int player_level = 1;

	public test_weapon[] player_weapons = new test_weapon[Constants.WEAPON_SLOT_COUNT];
	public test_artifact[] player_artifacts = new test_artifact[Constants.ARTIFACT_SLOT_COUNT];
	public string[] artifactDescriptions = new string[Constants.ARTIFACT_SLOT_COUNT];
	public bool notUsePlayerGun = false;

	public kindOfCharacter enemy_id;
	public int enemy_level = 1;
	public test_weapon[] enemy_weapons = new test_weapon[Constants.WEAPON_SLOT_COUNT];
	public bool notUseEnemyGun;
	#endregion

	#region Phase 2
	public StageLevelInfo test_LevelInfo;



	public bool usingTest(TestType _type)
	{
		// The master switch turns itself off once a user id above zero exists, so a signed-in
		// account gets false here; otherwise the flag for the given type decides.
		if (usingTestMode)
		{
			if (0 < PlayerBaseInformationManager.Instance.USER_ID)
			{
				usingTestMode = false;
			}
		}

		if (!usingTestMode)
		{
			return false;
		}

		return usingTestTypeList[(int)_type];
	}

	public PlayerInventory[] GetPlayerEquipedWeapon()
	{
        PlayerInventory[] inventoryList = new PlayerInventory[Constants.WEAPON_SLOT_COUNT];
		for (int i = 0; i < Constants.WEAPON_SLOT_COUNT; i++)
		{
			PlayerInventory tempInventory = new PlayerInventory();
			// Values are read through In, the instance found in the scene. A weapon id that
			// converts to -1 leaves that slot null, so callers must skip null entries.
			tempInventory.index = (int)In.player_weapons[i]._id;
			tempInventory.exp = In.player_weapons[i]._exp;
			tempInventory.equipmentGrade= (int)In.player_weapons[i]._grade;

			if(tempInventory.index == -1)
			{
				continue;
			}

			inventoryList[i] = tempInventory;
		}

		return inventoryList;
	}

	public PlayerInventory[] GetPlayerEquipedArtifact()
	{
		PlayerInventory[] inventoryList = new PlayerInventory[Constants.ARTIFACT_SLOT_COUNT];
		for (int i = 0; i < Constants.ARTIFACT_SLOT_COUNT; i++)
		{
			PlayerInventory tempInventory = new PlayerInventory();
			// Artifact slots are never skipped, so an id of -1 still yields an entry; each slot's
			// description is refreshed as a side effect.
			tempInventory.index = player_artifacts[i]._id;
			tempInventory.exp = player_artifacts[i]._exp;
			inventoryList[i] = tempInventory;


			inputArtifactDescription(i, tempInventory.index);
		}

		return inventoryList;
	}

	private void inputArtifactDescription(int index, int id)
	{
		artifactDescriptions[index] = ArtifactContainer.Instance.getDescription(id, false);
	}

	public PlayerInventory[] GetEnemyEquipedWeapon()
	{
        PlayerInventory[] inventoryList = new PlayerInventory[Constants.WEAPON_SLOT_COUNT];
		for (int i = 0; i < Constants.WEAPON_SLOT_COUNT; i++)
		{
			PlayerInventory tempInventory = new PlayerInventory();
			tempInventory.index = (int)In.enemy_weapons[i]._id;
			tempInventory.exp = In.enemy_weapons[i]._exp;
			tempInventory.equipmentGrade= (int)In.enemy_weapons[i]._grade;

			if(tempInventory.index == -1)
			{
				continue;
			}

			inventoryList[i] = tempInventory;
		}

		return inventoryList;
	}
	#endregion Phase 2

}
