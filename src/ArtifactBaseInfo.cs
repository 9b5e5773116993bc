/*
 * Holds one artifact's record: up to three bonus type/value pairs, a set weapon id and three
 * set-bonus pairs, with lookups that return the value stored for a given bonus type.
 * ArtifactBaseInfoContainer loads these records from the ArtifactBaseInfoData resource into a
 * lazily created singleton, and get and getGrade read them by id. isCreative and the static
 * isCreativeProc report whether any of the six slots carries one of the Create bonus types.
 */
using UnityEngine;

[System.Serializable]
public class ArtifactBaseInfo {
	public int _id {get;set;}
	public int _grade;
	
	public ArtifactBonusType type1;
	public float value1;
	
	public ArtifactBonusType type2;
	public float value2;
	
	public ArtifactBonusType type3;
	public float value3;


	public int setWeaponId;

	public ArtifactBonusType setType1;
	public float setValue1;
	
	public ArtifactBonusType setType2;
	public float setValue2;
	
	public ArtifactBonusType setType3;
	public float setValue3;

	public ArtifactBaseInfo()
	{
	}

	/// <summary>
	/// Copies every field one by one, so a field added to the class must also be added here or
	/// copies will lose it.
	/// </summary>
	public ArtifactBaseInfo(ArtifactBaseInfo data)
	{
		_id = data._id;
		_grade = data._grade;

		type1 = data.type1;
		value1 = data.value1;

		type2 = data.type2;
		value2 = data.value2;

		type3 = data.type3;
		value3 = data.value3;


		setWeaponId = data.setWeaponId;
		
		setType1 = data.setType1;
		setValue1 = data.setValue1;
		
		setType2 = data.setType2;
		setValue2 = data.setValue2;
		
		setType3 = data.setType3;
		setValue3 = data.setValue3;
	}

	/// <summary>
	/// Checks type1, type2 and type3 in that order and returns the first match, so if two slots
	/// share a type the later value is never read. Example: type2 == Burst_Damage with value2 = 15
	/// gives value 15 and true, while no match leaves value at 0 and returns false.
	/// </summary>
	public bool getValue( ArtifactBonusType type, out float value)
	{
		value = 0;

		if( type == type1)
		{
			value = value1;
			return true;
		}

		if( type == type2)
		{
			value = value2;
			return true;
		}

		if( type == type3)
		{
			value = value3;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Applies the same first-match rule as getValue, but only to the set-bonus slots.
	/// </summary>
	public bool getSetValue( ArtifactBonusType type, out float value)
	{
		value = 0;
		
		if( type == setType1)
		{
			value = setValue1;
			return true;
		}
		
		if( type == setType2)
		{
			value = setValue2;
			return true;
		}
		
		if( type == setType3)
		{
			value = setValue3;
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Scans the three normal slots and then the three set slots, returning true at the first
	/// Create type found.
	/// </summary>
	public bool isCreative()
	{
		if( isCreativeProc(type1) )
			return true;
		
		if( isCreativeProc(type2 ) )
			return true;
		
		if( isCreativeProc(type3 ) )
			return true;
		
		if( isCreativeProc(setType1) )
			return true;
		
		if( isCreativeProc(setType2 ) )
			return true;
		
		if( isCreativeProc(setType3 ) )
			return true;
		
		return false;
	}
	
	public static bool isCreativeProc( ArtifactBonusType type)
	{
		if( type == ArtifactBonusType.CreateRevive
		   || type == ArtifactBonusType.CreateShield
		   || type == ArtifactBonusType.CreateHp
		   || type == ArtifactBonusType.CreateAtk 
		   || type == ArtifactBonusType.CreateCharacScoreBonus
		   || type == ArtifactBonusType.CreateCharacGoldBonus
		   || type == ArtifactBonusType.CreateRemoveBonus
		   || type == ArtifactBonusType.CreateBurstBonus)
		{
			return true;
		}
		
		return false;
	}
}

public class ArtifactBaseInfoContainer : ExcelBaseContainer<int, ArtifactBaseInfo>
{
	private static ArtifactBaseInfoContainer instance = null;
	
	public static ArtifactBaseInfoContainer Instance
	{
		get
		{
			// The container is created as a ScriptableObject and loaded on first access, and later
			// calls reuse the same instance.
			if (null == instance)
			{
				instance = UnityEngine.ScriptableObject.CreateInstance("ArtifactBaseInfoContainer") as ArtifactBaseInfoContainer;
				instance.Load();			
			}
			return instance;
		}
	}
	
	private static string localPath = Application.dataPath + "/Resources/Xmls/Common/";
	private static string fileName = "ArtifactBaseInfoData.xml";
	private static string applicationPath = "Xmls/Common/ArtifactBaseInfoData";
	
	public override void Load()
	{
		LoadData(applicationPath, "_id");
	}
	
	public ArtifactBaseInfo get(int index)
	{
		ArtifactBaseInfo info = null;
		if (false == Elements.TryGetValue(index, out info))
		{
			return null;
		}
		return info;
	}

	/// <summary>
	/// An unknown id yields grade 1 rather than an error, while get returns null for the same case.
	/// </summary>
	public int getGrade(int index)
	{
		ArtifactBaseInfo info = null;
		if (false == Elements.TryGetValue(index, out info))
		{
			return 1;
		}
		return info._grade;
	}
}
