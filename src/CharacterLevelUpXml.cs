/*
 * Loads per-character stat growth from an XML resource into a two-level table keyed by character
 * id, then by level. Each child of the root element is one row, and its id, level, healthPoint and
 * attackPower attributes are read. Rows sharing an id collect in one group. The static getters
 * load the table on first use, so Check is optional. Lookups return null when the id or level is
 * missing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class CharacterLevelUpGroup
{
	public int id = 0;
	/// <summary>
	/// Maps a level to that level's health and attack values for this character id.
	/// </summary>
	public Dictionary<int, CharacterLevelUpInformation> items;
}

public class CharacterLevelUpInformation
{
	public int level = 0;
	public int healthPoint = 0;
	public int attackPower = 0;	
}

public class CharacterLevelUpXml
{
	public Dictionary<int, CharacterLevelUpGroup> items;
	
	private static CharacterLevelUpXml instance = null;
	private string xmlFilePath = "Xmls/CharacterLevelUp";
	
	public static void Check()
	{
		if(instance == null)
		{
			instance = new CharacterLevelUpXml();
			instance.LoadXml();
		}
	}

	/// <summary>
	/// Example: with rows (id 3, level 1) and (id 3, level 2), getCharacterLevelUp(3, 2) returns
	/// the second row, and (3, 5) returns null.
	/// </summary>
	public static CharacterLevelUpInformation getCharacterLevelUp(int id, int level)
	{
		if(instance == null)
		{
			instance = new CharacterLevelUpXml();
			instance.LoadXml();
		}
		
		return instance.doGetCharacterLevelUp(id, level);
	}
	
	public CharacterLevelUpInformation doGetCharacterLevelUp(int id, int level)
	{
		if(!items.ContainsKey(id))
		{
			return null;
		}
		
		CharacterLevelUpGroup levelUpGroup = items[id];
		
		if(!levelUpGroup.items.ContainsKey(level))
		{
			return null;
		}
		
		return levelUpGroup.items[level];
	}

	/// <summary>
	/// Returns the stored group itself, so changes made by the caller show up in later lookups.
	/// </summary>
	public static CharacterLevelUpGroup getCharacterLevelUpGroup(int id)
	{
		if(instance == null)
		{
			instance = new CharacterLevelUpXml();
			instance.LoadXml();
		}
		
		return instance.doGetCharacterLevelUpGroup(id);
	}
	
	public CharacterLevelUpGroup doGetCharacterLevelUpGroup(int id)
	{
		if(!items.ContainsKey(id))
		{
			return null;
		}
		
		return items[id];
	}

	public void LoadXml()
	{
		TextAsset txtAsset = null;
		
		XmlDocument xmlDoc = null;
		
		txtAsset = Resources.Load(xmlFilePath) as TextAsset;
		
		xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(txtAsset.text);
		XmlNode rootNode = xmlDoc.SelectSingleNode("(/*)");

		XmlNodeList nodelist = rootNode.ChildNodes; 

		items = new Dictionary<int, CharacterLevelUpGroup>();
		
		for(int i=0;i<nodelist.Count;i++)
		{
			CharacterLevelUpGroup getGroup = new CharacterLevelUpGroup();
			CharacterLevelUpInformation getInfo = new CharacterLevelUpInformation();
			
			bool groupAlready = false;
			
			XmlAttributeCollection xmlAttrCollection = nodelist[i].Attributes;
			
			for(int j=0;j<xmlAttrCollection.Count;j++)
			{
				XmlAttribute attr = xmlAttrCollection[j];
				
				if(attr.Name.CompareTo("id") == 0) {
					int key = int.Parse(attr.Value);
					
					// An id seen before reuses the existing group, so its levels accumulate.
					if(items.ContainsKey(key))
					{
						getGroup = items[key];
						
						groupAlready = true;
					}
					else
					{
						getGroup.id = key;
						getGroup.items = new Dictionary<int, CharacterLevelUpInformation>();
					}
				}
				else if(attr.Name.CompareTo("level") == 0) {
					getInfo.level = int.Parse(attr.Value);
				}
				else if(attr.Name.CompareTo("healthPoint") == 0) {
					getInfo.healthPoint = int.Parse(attr.Value);
				}
				else if(attr.Name.CompareTo("attackPower") == 0) {
					getInfo.attackPower = int.Parse(attr.Value);
				}
			}
			
			// Every row needs an id attribute, or getGroup.items is null here. A duplicate level
			// within an id keeps the first row.
			if(!getGroup.items.ContainsKey(getInfo.level))
			{
				getGroup.items.Add(getInfo.level, getInfo);
				
				// A new group is added to the table only when its first row is stored.
				if(groupAlready)
				{
					items[getGroup.id] = getGroup;
				}
				else
				{
					items.Add(getGroup.id, getGroup);
				}
			}
		}
	}
}
