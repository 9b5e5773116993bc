/*
 * Loads per-level damage values keyed by the pair (id, grade). WeaponLevelDamageContainer.Instance
 * creates the ScriptableObject on first access and runs Load. Load clears Elements, deserializes a
 * WeaponLevelDamageElement array from the Xmls/WeaponLevelDamageData resource, and files each row
 * under a key built from its reflected _id and _grade. getDamagePerLevel reads one row's
 * _damagePerLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Serialization;

using System.Reflection;

	/// <summary>
	/// Equality and hashing both use id and grade, so two keys built from the same numbers match.
	/// </summary>
	public class WeaponLevelDamageKeyComparer : IEqualityComparer<WeaponLevelDamageKey>
	{
		public bool Equals(WeaponLevelDamageKey x, WeaponLevelDamageKey y)
		{
			if (object.ReferenceEquals(x, y)) return false;
			
			return x.id == y.id && x.grade == y.grade;
		}
		
		public int GetHashCode(WeaponLevelDamageKey obj)
		{
			// Hash example: id 1, grade 1 gives 17*31+1 = 528, then 528*31+1 = 16369.
			int hash = 17;
			hash = hash * 31 + obj.id;
			hash = hash * 31 + obj.grade;
			return hash;
		}
	}
	
	/// <summary>
	/// Read-only key; the values can only be supplied through the constructor.
	/// </summary>
	public struct WeaponLevelDamageKey
	{
		private readonly int _id;
		private readonly int _grade;
		public WeaponLevelDamageKey( int id, int grade)
		{
			_id = id;
			_grade = grade;
		}
		
		public int id { 
			get { return _id; } 
		}
		
		public int grade { 
			get { return _grade; } 
		}
	}

	// 강화 가능 정보 입력
	public class WeaponLevelDamageElement
	{
		/// <summary>
		/// _id and _grade are properties so LoadData's GetProperty lookups can find them.
		/// _damagePerLevel is a public field, which XmlSerializer also fills.
		/// </summary>
		public int _id{get;set;}
		public int _grade{get;set;}
		
		public float _damagePerLevel;
	}

public class WeaponLevelDamageContainer : ExcelBaseContainer<WeaponLevelDamageKey , WeaponLevelDamageElement>
{
	private bool 	_hasChecked	;

	private static WeaponLevelDamageContainer instance;
	public static WeaponLevelDamageContainer Instance
	{
		get
		{
			if( null == instance)
			{
				instance = ScriptableObject.CreateInstance("WeaponLevelDamageContainer") as WeaponLevelDamageContainer;

				// 최초 생성
				instance.Load();
			}
			
			return instance;
		}
		
	}
	
	private static string localPath = Application.dataPath + "/Resources/Xmls/";
	private static string fileName = "WeaponLevelDamageData.xml";
	
	
	private static string applicationPath        = "Xmls/WeaponLevelDamageData";
	
	public override void Load()
	{
		LoadData(applicationPath);
	}
	
	protected void LoadData( string loadPath)
	{
		if (Elements == null)
		{
			// The comparer is attached only when the dictionary is created; later reloads just
			// clear it.
			Elements = new Dictionary< WeaponLevelDamageKey, WeaponLevelDamageElement >( new WeaponLevelDamageKeyComparer());
		}
		
		Elements.Clear();
		
		using(XmlTextReader xmlReader = Load_Application(loadPath))
		{
			
			// With no reader the table stays empty, so every lookup returns 0.
			if ( xmlReader == null)
			{
				return;
			}
			
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(WeaponLevelDamageElement[]));
			WeaponLevelDamageElement[] xmlElements = xmlSerializer.Deserialize( xmlReader) as WeaponLevelDamageElement[];
			
			if( xmlElements == null)
			{
				return;
			}
			
			
			foreach ( WeaponLevelDamageElement element in xmlElements )
			{ 
				PropertyInfo idProperty = element.GetType().GetProperty("_id" , BindingFlags.Public |BindingFlags.NonPublic | BindingFlags.Instance);
				PropertyInfo gradeProperty = element.GetType().GetProperty("_grade" , BindingFlags.Public |BindingFlags.NonPublic | BindingFlags.Instance);
				
				// A missing property ends the loop early and keeps the rows already stored.
				if( idProperty == null || gradeProperty == null)
				{
					break;
				}
				
				//attempt to read property value 
				int id = (int) idProperty.GetValue(element,null);
				int grade = (int) gradeProperty.GetValue(element,null);
				
				WeaponLevelDamageKey key = new WeaponLevelDamageKey(id, grade);
				// A repeated id and grade pair makes Add throw an ArgumentException partway
				// through the load.
				Elements.Add(key, element);
			}
		}
	}
	
	/// <summary>
	/// Returns 0 when the pair is absent, so a missing row reads as zero damage per level instead
	/// of failing.
	/// </summary>
	public float getDamagePerLevel(int id, int grade)
	{
		WeaponLevelDamageElement retVal;
		
		bool find = Elements.TryGetValue(new WeaponLevelDamageKey(id, grade), out retVal);
		
		if(find == false)
		{
			return 0;
		}
		
		return retVal._damagePerLevel;
	}
}
