/*
 * Loads a table of weapon stats keyed by the pair (id, grade) and answers lookups for one pair.
 * The first Instance access creates the ScriptableObject and calls Load. Load deserializes a
 * weaponBaseInfo array from the reader returned by the base Load_Application, reads each row's _id
 * and _grade through reflection, and stores the row in Elements. The custom comparer makes two
 * keys equal when both fields match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.Xml;
using System.Xml.Serialization;

using System.Reflection;

/// <summary>
/// Compares keys field by field and hashes both fields, so equal pairs find the same dictionary
/// slot.
/// </summary>
public class weaponBaseInfoKeyComparer : IEqualityComparer<weaponBaseInfoKey>
{
	public bool Equals(weaponBaseInfoKey x, weaponBaseInfoKey y)
	{
		if (object.ReferenceEquals(x, y)) return false;
		
		return x.id == y.id && x.grade == y.grade;
	}
	
	public int GetHashCode(weaponBaseInfoKey obj)
	{
		// Hash example: id 3, grade 2 gives 17*31+3 = 530, then 530*31+2 = 16432.
		int hash = 17;
		hash = hash * 31 + obj.id;
		hash = hash * 31 + obj.grade;
		return hash;
	}
}

/// <summary>
/// Immutable pair used as the dictionary key; its fields are set only by the constructor.
/// </summary>
public struct weaponBaseInfoKey
{
	private readonly int _id;
	private readonly int _grade;

	public weaponBaseInfoKey(int _id, int _grade)
	{
		this._id = _id;
		this._grade = _grade;
	}

	public int id { 
		get { return _id; } 
	}

	public int grade { 
		get { return _grade; } 
	}
}

[Serializable]
public class weaponBaseInfo
{
	/// <summary>
	/// _id and _grade are properties rather than fields because LoadData finds them with
	/// GetProperty; XmlSerializer fills them like the public fields.
	/// </summary>
	public int _id { get; set; }
	
	public int _grade { get; set; }
	
	public float bulletSpeed;
	public float bulletDamage;
	public float bulletInterval;
	public int simultaneouslyCount;
	public int cycleBulletCount;
	public float cycleInterval;
	public int pierceCount;
	public float pierceReduceDamageRate;
}

public class WeaponBaseInfoContainer : ExcelBaseContainer< weaponBaseInfoKey , weaponBaseInfo >
{
	private static WeaponBaseInfoContainer instance;
	public static WeaponBaseInfoContainer Instance
	{
		get
		{
			if( null == instance)
			{
				instance = ScriptableObject.CreateInstance("WeaponBaseInfoContainer") as WeaponBaseInfoContainer;
				instance.Load();
			}
			
			return instance;
		}
		
	}
	
	private static string localPath = Application.dataPath + "/Resources/Xmls/";
	private static string fileName = "WeaponBaseInfoData.xml";
	
	
	private static string applicationPath        = "Xmls/WeaponBaseInfoData";
	
	public override void Load()
	{
		LoadData(applicationPath);
	}
	
	protected void LoadData( string loadPath)
	{
		if (Elements == null)
		{
			// The comparer is attached only when the dictionary is first created. A later Load
			// reuses that dictionary and just empties it.
			Elements = new Dictionary< weaponBaseInfoKey, weaponBaseInfo >( new weaponBaseInfoKeyComparer());
		}
		
		Elements.Clear();
		
		using(XmlTextReader xmlReader = Load_Application(loadPath))
		{
			
			// A null reader leaves the table empty and getWeaponBaseInfo then returns null for
			// every pair.
			if ( xmlReader == null)
			{
				return;
			}
			
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(weaponBaseInfo[]));
			weaponBaseInfo[] xmlElements = xmlSerializer.Deserialize( xmlReader) as weaponBaseInfo[];
			
			if( xmlElements == null)
			{
				return;
			}
			
			
			foreach ( weaponBaseInfo element in xmlElements )
			{ 
				PropertyInfo idProperty = element.GetType().GetProperty("_id" , BindingFlags.Public |BindingFlags.NonPublic | BindingFlags.Instance);
                PropertyInfo gradeProperty = element.GetType().GetProperty("_grade" , BindingFlags.Public |BindingFlags.NonPublic | BindingFlags.Instance);
				
				// If either property cannot be found, the loop stops and keeps whatever rows were
				// already added.
				if( idProperty == null || gradeProperty == null)
				{
					break;
				}
				
				//attempt to read property value 
                int id = (int) idProperty.GetValue(element,null);
                int grade = (int) gradeProperty.GetValue(element,null);
                
                weaponBaseInfoKey key = new weaponBaseInfoKey(id, grade);
				// Add throws an ArgumentException when two rows share the same id and grade.
				Elements.Add(key, element);
			}
		}
	}
	
	/// <summary>
	/// Returns null when no row matches the pair, so callers must check before reading fields.
	/// </summary>
	public weaponBaseInfo getWeaponBaseInfo(int id, int grade)
	{
		weaponBaseInfo retVal = null;
		
		bool find = Elements.TryGetValue(new weaponBaseInfoKey(id, grade), out retVal);
		
		if(find == false)
		{
			return null;
		}
		
		return retVal;
	}
}
