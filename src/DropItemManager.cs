/*
 * Spawns pickups on enemy deaths, boss hits and rewards through a static facade over one scene
 * instance. Each drop spawns pooled copies of a soul or buff prefab at a position, parents them
 * under this object, and calls Action with the kind. Grade decides how many souls drop and whether
 * a power-up or a random buff appears.
 */
using System;
using UnityEngine;

public class DropItemManager : MonoBehaviour
{
	DropItemAction SoulItemPrefab;
	DropItemAction BuffItemPrefab;

	static DropItemManager instance;

	Transform _transform;

	/// <summary>
	/// Indexed by the grade's integer value, e.g. grade value 6 drops 10 souls; a grade above 7
	/// would index past the end.
	/// </summary>
	int[] soulDropTable = new int[] {2, 2, 2, 2, 0, 0, 10, 0}; 
	readonly int bossHurtSoulDrop = 25;

	void OnEnable()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(DropItemManager)) as DropItemManager;
		}

		_transform = GetComponent<Transform>();

		LoadPrefab();
	}

	void LoadPrefab()
	{
		SoulItemPrefab = ManagedAssetManager.getAsset(ManagedAssetNames.SoulItem,
			typeof(DropItemAction)) as DropItemAction;
		BuffItemPrefab = ManagedAssetManager.getAsset(ManagedAssetNames.BuffItem,
			typeof(DropItemAction)) as DropItemAction;
	}

    public static void DropPowerItem(Vector3 pos)
    {
        // Both the instance and the buff prefab are needed; otherwise the call does nothing.
        if (instance == null || instance.BuffItemPrefab == null)
        {
            return;
        }

        instance.DoDrop(
            DropItemKind.PowerUp,
            1,
            pos);
    }

	public static void DropItems(NpcGrade grade, Transform refTrans)
	{
		if (instance == null)
		{
			return;
		}

		// Each helper checks its own prefab and grade, so one kill can produce souls and an item
		// together.
		instance.soulItemDrop(grade, refTrans);
		instance.powerItemDrop(grade, refTrans);
		instance.buffItemDrop(grade, refTrans);
	}

	// Boss Soul
	public static void BossSoulDrop(Transform refTrans)
	{
		if (instance == null)
		{
			return;
		}

		instance.BossHurtSoulItemDrop(refTrans);
	}

	void BossHurtSoulItemDrop(Transform refTrans)
	{
		if (SoulItemPrefab == null)
		{
			return;
		}

		DoDrop(DropItemKind.Soul, bossHurtSoulDrop, refTrans);
	}

	public static void soulRewardDrop(Transform refTrans, int count)
	{ 
		if (instance == null)
		{
			return;
		}

		instance.soulRewardDropProc(refTrans, count); 
	}

	void soulRewardDropProc(Transform refTrans, int count)
	{
		if (SoulItemPrefab == null)
		{
			return;
		}
		
		if(0 < count)
		{
			DoDrop(DropItemKind.Soul, count, refTrans); 
		}
	}

	void soulItemDrop(NpcGrade grade, Transform refTrans)
	{
		if (SoulItemPrefab == null)
		{
			return;
		}

		// A count of zero drops no souls for that grade.
		int dropCount = soulDropTable[(int)grade];

		if (0 < dropCount)
		{
			DoDrop(DropItemKind.Soul, dropCount, refTrans);
		}
	}

	void powerItemDrop(NpcGrade grade, Transform refTrans)
	{
		if (BuffItemPrefab == null)
		{
			return;
		}

		if (grade != NpcGrade.Item)
		{
			return;
		}

		DoDrop(DropItemKind.PowerUp, 1, refTrans);
	}

	void buffItemDrop(NpcGrade grade, Transform refTrans)
	{
		if (BuffItemPrefab == null)
		{
			return;
		}

		if (grade != NpcGrade.RandomItem)
		{
			return;
		}

		// The integer overload excludes the maximum, so kinds 2 through 7 can appear.
		int kind = UnityEngine.Random.Range(2, 8);

		// 파워아이템, 소울을 제외한 나머지 랜덤
		DoDrop((DropItemKind)kind, 1, refTrans);
	}

	void DoDrop(DropItemKind _kind, int dropCount, Transform refTrans)
	{
		DoDrop(_kind, dropCount, refTrans.position);
	}

    void DoDrop(DropItemKind _kind, int dropCount, Vector3 targetPos)
    {
        // Soul kinds use the soul prefab and all other kinds the buff prefab; a count of zero or
        // less spawns nothing.
        for (int dropItemNo = 0; dropItemNo < dropCount; dropItemNo++)
        {
            DropItemAction newDropItem = null;

            if (_kind == DropItemKind.Soul)
            {
                newDropItem = SoulItemPrefab.Spawn(targetPos, Quaternion.identity);
            }
            else
            {
                newDropItem = BuffItemPrefab.Spawn(targetPos, Quaternion.identity);
            }

            if (newDropItem != null)
            {
                newDropItem.transform.parent = _transform;
                newDropItem.Action(_kind);
            }
        }
    }
}
