/*
 * Pre-fills object pools before a stage starts. InGamePooling runs the steps in a fixed order.
 * First it walks the stage's pieces and their general spawners, counting how often each NPC prefab
 * appears and how many spawner elements there are. It then pools NPCs by those counts, and pools
 * spawners and empty landforms scaled by stage level. After that come fixed-size or table-driven
 * pools for weapons, drop items, NPC bullets, the character's bullet, burst effects and
 * explosions. poolingList is shared state: the counting pass fills it and ObjectPooling reads it,
 * so counting must come first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;


public sealed class ObjectPoolManager : MonoBehaviour
{
	static ObjectPoolManager _instance;

	/// <summary>
	/// Creates a host object carrying this component on first access, so no instance has to exist
	/// in the scene; Awake runs inside AddComponent and marks the object to survive scene loads.
	/// </summary>
	public static ObjectPoolManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("_ObjectPoolManager");
				obj.transform.localPosition = Vector3.zero;
				_instance = obj.AddComponent<ObjectPoolManager>();
			}
			return _instance;
		}
	}



	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}



	/// <summary>
	/// Counts every stage piece element visited by PoolingInGeneralSpawn, including those whose
	/// spawner name is not found; ObjectPooling multiplies it by a level factor.
	/// </summary>
	private int generalSpawnerPoolCount = 0;
	/// <summary>
	/// Maps an NPC prefab name to the number of times it appears across all spawn lists of the
	/// stage; AddPooligCount fills it and ObjectPooling consumes it.
	/// </summary>
	private Dictionary<string, int> poolingList = new Dictionary<string, int>();

	/// <summary>
	/// All pooling runs synchronously before the single yield, so the work is done on the
	/// coroutine's first step; poolingList is cleared before and after so counts from another stage
	/// never carry over.
	/// </summary>
	public static IEnumerator InGamePooling()
	{
		instance.poolingList.Clear();
		StageLevelInfo levelInfo = SceneManager.getStageLevelInfo().Copy();

		// Free play is remapped to normal so the stage lookup and the level-based pool sizes use
		// normal-stage data; PoolingCharacterBullet is not given this levelInfo and reads the
		// stage info itself to choose the character.
		if (levelInfo._type == StageType.freePlay)
		{
			levelInfo._type = StageType.normal;
		}

		instance.PoolingInStage(levelInfo);
		instance.ObjectPooling(levelInfo);
		instance.PoolingWeapon();
		instance.PoolingDropItem();
		instance.PoolingNpcBullet(levelInfo);
		instance.PoolingCharacterBullet();
		instance.PoolingInGameETC();
		instance.PoolingNpcExplosion();

		instance.poolingList.Clear();

		yield return null;
	}
	private void PoolingInStage(StageLevelInfo levelInfo)
	{
		StageData stageData = StageContainer.Instance.getStage(levelInfo);

		if (stageData.elementList.Length <= 0)
		{
		}

		foreach (StageElement element in stageData.elementList)
		{
			PoolingInStagePiece(element);
		}

		logPoolingInStage();
	}
	private void PoolingInStagePiece(StageElement stageElement)
	{
		Dictionary<string, StagePieceData> pieceContainer = StagePieceContainer.Instance.Elements;
		StagePieceData piece = null;

		// An element naming a piece that is missing from the container is skipped without any log.
		if (pieceContainer.TryGetValue(stageElement.stagePieceName, out piece))
		{


			foreach (StagePieceElement element in piece.elementList)
			{
				PoolingInGeneralSpawn(element, piece.name);
			}
		}
	}
	private void PoolingInGeneralSpawn(StagePieceElement pieceElement, string pieceName)
	{
		// Incremented before the lookup, so unknown spawner names still add to the spawner pool
		// size.
		generalSpawnerPoolCount++;

		Dictionary<string, R_GeneralSpawneElement> spawnContainer = R_GeneralSpawnContainer.Instance.Elements;
		R_GeneralSpawneElement spawn = null;
		if (spawnContainer.TryGetValue(pieceElement.GeneralSpawnerName, out spawn))
		{
			foreach (SpawnNpcData data in spawn.spawnNpcList)
			{
				AddPooligCount(data.prefabName);
			}
		}

		// Reached only when the spawner name is unknown; no NPC counts are added for it.
		if (spawn == null)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("pooling error, generalSpanwer Name ({0}), piece name ({1})", pieceElement.GeneralSpawnerName, pieceName);
			Debug.LogError(sb.ToString());
			return;
		}
	}
	private void ObjectPooling(StageLevelInfo levelInfo)
	{
		// If one prefab appears in three spawn lists, its count here is 3 and three instances are
		// pooled.
		foreach (string key in poolingList.Keys)
		{
			R_NpcStatus original = ManagedAssetManager.getAsset(key, typeof(R_NpcStatus)) as R_NpcStatus;
			int poolingCount = poolingList[key];
			original.Pooling(poolingCount);
		}

		GameObject originalSpawner = Resources.Load("Prefabs/Spawner/R_GeneralSpawner", typeof(GameObject)) as GameObject;
		R_GeneralSpawner spawner = originalSpawner.GetComponent<R_GeneralSpawner>();

		GameObject originalLandform = Resources.Load("Prefabs/Spawner/EmptyLandform", typeof(GameObject)) as GameObject;
		RecycleObject emptyLandform = originalLandform.GetComponent<RecycleObject>();

		// Spawner pools scale with the counted elements. For example, level 1 with 12 counted
		// elements pools 24 spawners and 25 empty landforms; levels outside 0 to 4 pool neither.
		switch (levelInfo._level)
		{
		case 0:
			spawner.Pooling(generalSpawnerPoolCount);
			emptyLandform.Pooling(20);
			break;
		case 1:
			spawner.Pooling(generalSpawnerPoolCount * 2);
			emptyLandform.Pooling(25);
			break;
		case 2:
		case 3:
			spawner.Pooling(generalSpawnerPoolCount * 2);
			emptyLandform.Pooling(35);
			break;
		case 4:
			spawner.Pooling(generalSpawnerPoolCount * 3);
			emptyLandform.Pooling(50);
			break;
		}
	}

	private static void LandformPooling(landformOption _landformOption)
	{
		if (_landformOption == null || _landformOption.prefab == null)
		{
			return;
		}
	}

	private void AddPooligCount(string assetName)
	{
		if (poolingList.ContainsKey(assetName))
		{
			poolingList[assetName]++;
		}
		else
		{
			poolingList.Add(assetName, 1);
		}
	}

	private void logPoolingInStage()
	{
	}

	/// <summary>
	/// Number of bullets pooled for each equipped weapon.
	/// </summary>
	int weaponPoolCount = 50;
	void PoolingWeapon()
	{
		PlayerInventory[] weaponInventory = PlayerBaseInformationManager.Instance.GetEquipedWeapons();

		if (weaponInventory == null || weaponInventory.Length == 0)
		{
			return;
		}

		for (int i = 0; i < weaponInventory.Length; i++)
		{
			if (weaponInventory[i] == null)
			{
				continue;
			}

			// The inventory index is treated as a KindOfWeapon value to find the bullet asset and
			// the optional action asset.
			string bulletName = WeaponDefinition.getWeaponAssetName((KindOfWeapon)weaponInventory[i].index);

			WeaponBullet originalBullet = ManagedAssetManager.getAsset(bulletName, typeof(WeaponBullet)) as WeaponBullet;
			originalBullet.Pooling(weaponPoolCount);

			string acitonName = WeaponDefinition.getWeaponActionAssetName((KindOfWeapon)weaponInventory[i].index);

			// Only the five named action assets get 20 instances, each through its own component
			// type; other non-empty names are loaded but not pooled.
			if (!string.IsNullOrEmpty(acitonName))
			{
				GameObject originalAction = ManagedAssetManager.getAsset(acitonName) as GameObject;
				if (string.Compare(acitonName, "splash") == 0)
				{
					SpriteAniSupport originalSplashActionSprite = originalAction.GetComponent<SpriteAniSupport>();
					originalSplashActionSprite.Pooling(20);
				}
				if (string.Compare(acitonName, "yamato") == 0)
				{
					yamatoAction originalYamatoAction = originalAction.GetComponent<yamatoAction>();
					originalYamatoAction.Pooling(20);
				}
				if (string.Compare(acitonName, "fannel") == 0)
				{
					fannelAction originalfannelAction = originalAction.GetComponent<fannelAction>();
					originalfannelAction.Pooling(20);
				}

				if (string.Compare(acitonName, "Core_1007") == 0)
				{
					iceDogtoothAction originalIceDogToothAction = originalAction.GetComponent<iceDogtoothAction>();
					originalIceDogToothAction.Pooling(20);
				}

				if (string.Compare(acitonName, "Core_1001") == 0)
				{
					MushroomAction originalMushroomAction = originalAction.GetComponent<MushroomAction>();
					originalMushroomAction.Pooling(20);
				}
			}
		}
	}

	void PoolingDropItem()
	{


		// Fixed counts: 40 soul items and 5 buff items.
		DropItemAction originalSoulItem = ManagedAssetManager.getAsset(ManagedAssetNames.SoulItem, typeof(DropItemAction)) as DropItemAction;
		originalSoulItem.Pooling(40);

		DropItemAction originalBuffItem = ManagedAssetManager.getAsset(ManagedAssetNames.BuffItem, typeof(DropItemAction)) as DropItemAction;
		originalBuffItem.Pooling(5);
	}

	private void PoolingInGameETC()
	{
		// Fixed counts: 50 burst units and 50 burst explosions.
		SuperBurstUnit originalSuperBurstUnit = ManagedAssetManager.getAsset(ManagedAssetNames.SuperBurstUnit, typeof(SuperBurstUnit)) as SuperBurstUnit;
		originalSuperBurstUnit.Pooling(50);

		SpriteAniSupport originalSuperBurstExplosion = ManagedAssetManager.getAsset(ManagedAssetNames.SuperBurstExplosion, typeof(SpriteAniSupport)) as SpriteAniSupport;
		originalSuperBurstExplosion.Pooling(50);
	}

	private void PoolingNpcBullet(StageLevelInfo levelInfo)
	{
		R_Bullet originalBullet = ManagedAssetManager.getAsset(ManagedAssetNames.monsterBullet, typeof(R_Bullet)) as R_Bullet;
		R_BulletBeam originalBeam = ManagedAssetManager.getAsset(ManagedAssetNames.monsterBeam, typeof(R_BulletBeam)) as R_BulletBeam;
		SpriteAniSupport originalNpcMuzzle = ManagedAssetManager.getAsset(ManagedAssetNames.monsterMuzzle, typeof(SpriteAniSupport)) as SpriteAniSupport;

		// Muzzle flashes are pooled at 40 whatever the difficulty.
		originalNpcMuzzle.Pooling(40);

		// Bullet count depends on difficulty and level, e.g. hard level 2 pools 630, while beams
		// depend on difficulty only (3, 10, 20). A difficulty outside these three pools only
		// muzzles, and a level outside 0 to 4 skips bullets but still pools beams.
		switch (levelInfo._difficulty)
		{
		case StageDifficulty.easy:
			switch (levelInfo._level)
			{
			case 0:
			case 1:
			case 2:
				originalBullet.Pooling(200);
				break;
			case 3:
				originalBullet.Pooling(280);
				break;
			case 4:
				originalBullet.Pooling(330);
				break;
			}
			originalBeam.Pooling(3);

			break;
		case StageDifficulty.normal:
			switch (levelInfo._level)
			{
			case 0:
			case 1:
				originalBullet.Pooling(235);
				break;
			case 2:
				originalBullet.Pooling(480);
				break;
			case 3:
			case 4:
				originalBullet.Pooling(430);
				break;
			}
			originalBeam.Pooling(10);
			break;
		case StageDifficulty.hard:
			switch (levelInfo._level)
			{
			case 0:
				originalBullet.Pooling(440);
				break;
			case 1:
				originalBullet.Pooling(310);
				break;
			case 2:
				originalBullet.Pooling(630);
				break;
			case 3:
			case 4:
				originalBullet.Pooling(470);
				break;
			}
			originalBeam.Pooling(20);

			break;
		}
	}

	private void PoolingCharacterBullet()
	{
		// The starting value is overwritten by both branches below.
		int characterId = 1;
		StageLevelInfo levelInfo = SceneManager.getStageLevelInfo();
		// Free play keeps its own character id, so its bullet is chosen separately from the normal
		// character.
		switch (levelInfo._type)
		{
		case StageType.freePlay:
			characterId = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.freePlayCharId);
			break;
		default:
			characterId = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.characterId);
			break;
		}
		string assetName = ManagedAssetNames.getCharacterBulletName(characterId);

		WeaponBullet originalBullet = ManagedAssetManager.getAsset(assetName, typeof(WeaponBullet)) as WeaponBullet;
		originalBullet.Pooling(40);
	}

	private void PoolingNpcExplosion()
	{
		// Fixed count of 150 NPC explosions.
		SpriteAniSupport originalExplosion = ManagedAssetManager.getAsset(ManagedAssetNames.NpcExplosion, typeof(SpriteAniSupport)) as SpriteAniSupport;
		originalExplosion.Pooling(150);
	}
}
