/*
 * Maps weapon experience to levels using a table keyed by level. Each row's _exp is the total
 * experience needed to reach that level. Load fills Elements through the base LoadData using the
 * "_level" key and then runs maxLevelCheck, which gives GetLevel its upper bound. GetExpInfo
 * combines GetLevel and GetExp with the level cap from EquipStoreContainer to produce a current
 * and target experience value.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Xml.Serialization;


public class WeaponLevelupElement
{
    public int _level { get; set; }

	public int _exp;
	public int _levelupPrice; 


    public void Clear()
    {
        _level = 0;
        _exp = 0;
        _levelupPrice = 0;
    }
}

public class WeaponLevelupContainer : ExcelBaseContainer<int , WeaponLevelupElement>
{
	private static WeaponLevelupContainer instance;
	public static WeaponLevelupContainer Instance
	{
		get
		{
			if( null == instance)
			{
				instance = ScriptableObject.CreateInstance("WeaponLevelupContainer") as WeaponLevelupContainer;
				
				instance.Load();
			}
			
			return instance;
		}
		
	}
	
	private static string localPath = Application.dataPath + "/Resources/Xmls/Common/";
	private static string fileName = "WeaponLevelupData.xml";
	
	
	private static string applicationPath        = "Xmls/Common/WeaponLevelupData";


	/// <summary>
	/// Largest level key in the table. GetLevel stops searching here, and it stays 0 until
	/// maxLevelCheck runs.
	/// </summary>
	private int 			_maxLevel = 0				;

	public override void Load()
	{
		LoadData(applicationPath, "_level");
		
		maxLevelCheck();
	}
	
	public void GetExpInfo(ItemType type, int grade, int exp, out int currentExp, out int currentExpMax)
	{
		//현재값 및 max값을 얻어낸다
		currentExp = exp;
		currentExpMax = 0;
		
		// Example: rows level 2 = 100 exp and level 3 = 250 exp, cap 3, exp 120. That gives level
		// 2, next level 3, and currentExpMax 250.
		int currentLevel = GetLevel (currentExp);
		int nextLevel = currentLevel + 1;
		int maxLevel = EquipStoreContainer.Instance != null 
						? EquipStoreContainer.Instance.getLevelupMax(type, grade) 
			            : 0;
		
		int minExp = GetExp (maxLevel);

		// Past the cap both outputs become the cap level's threshold. With exp 300 and cap 3, both
		// become 250. A cap of 0 always lands here.
		if (nextLevel > maxLevel) {
			currentExp = minExp;
			currentExpMax = minExp;
		} else {
			currentExpMax = GetExp (nextLevel);
		}
	}

	public int GetLevel(int exp)
	{
		getCheckError(true);
		
		// Level 1 is the floor: exp below the level-2 threshold returns 1.
		int currentlevel = 1;
		int k = 2;
		int currentLimitExp = 0;
		
		WeaponLevelupElement retVal = null;
		bool find = false;
		
		while(k <= _maxLevel)
		{
			find = Elements.TryGetValue(k, out retVal);
			
			// A missing level row counts as threshold 0, so any exp passes that level.
			if( find == false || retVal == null)
			{
				currentLimitExp = 0;
			}
			else
			{
				currentLimitExp = retVal._exp;
			}
			
			// Thresholds are checked in rising level order. The first one exp does not reach ends
			// the search, and the last level passed is returned.
			if( exp >= currentLimitExp)
			{
				currentlevel = k;
				++k;
			}
			else
			{
				return currentlevel;
			}
		}
		
		return currentlevel;
	}
	public int GetExp(int level)
	{
		getCheckError(true);
		
		
		WeaponLevelupElement retVal = null;
		bool find = false;
		find = Elements.TryGetValue(level, out retVal);
		
		if( find == false || retVal == null)
		{
			// Returns 0 for a level with no row.
			return 0;
		}
		
		return retVal._exp;
	}
	public int GetLevelupPrice(int exp)
	{
		getCheckError(true);

		// The price is read from the row of the level the exp currently reaches, not from the next
		// level's row.
		int level = GetLevel(exp);

		WeaponLevelupElement retVal = null;
		bool find = false;
		find = Elements.TryGetValue(level, out retVal);
		
		if( find == false || retVal == null)
		{
			return 0;
		}
		
		return retVal._levelupPrice;
	}
	
	public void maxLevelCheck()
	{
		// Only raises _maxLevel, so after a reload it keeps the largest key ever seen.
		foreach (KeyValuePair<int, WeaponLevelupElement> pair in Elements)
		{
			if( pair.Key > _maxLevel)
			{
				_maxLevel = pair.Key;
			}
		}
	}
}
