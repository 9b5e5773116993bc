/*
 * Loads level-up prices from an XML resource into a two-level table keyed first by grade, then by
 * level. Each child of the root element is one row, and its grade, level and price attributes are
 * read. Rows with the same grade accumulate in a single group. The static getter loads the table
 * on first use, so calling Check beforehand is optional.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class CharacterLevelUpPriceGroup
{
	public int grade = 0;
	/// <summary>
	/// Maps a level to its price row within this grade.
	/// </summary>
	public Dictionary<int, CharacterLevelUpPriceInformation> items;
}

public class CharacterLevelUpPriceInformation
{
	public int level = 0;
	public int price = 0;	
}

public class CharacterLevelUpPriceXml
{
	public Dictionary<int, CharacterLevelUpPriceGroup> items;
	
	private static CharacterLevelUpPriceXml instance = null;
	private string xmlFilePath = "Xmls/Common/CharacterLevelUpPrice";
	
	public static void Check()
	{
		if(instance == null)
		{
			instance = new CharacterLevelUpPriceXml();
			instance.LoadXml();
		}
	}

	/// <summary>
	/// Returns null when either the grade or the level is absent.
	/// </summary>
	public static CharacterLevelUpPriceInformation getCharacterLevelUpPrice(int grade, int level)
	{
		if(instance == null)
		{
			instance = new CharacterLevelUpPriceXml();
			instance.LoadXml();
		}
		
		return instance.doGetCharacterLevelUpPrice(grade, level);
	}
	
	public CharacterLevelUpPriceInformation doGetCharacterLevelUpPrice(int grade, int level)
	{
		if(!items.ContainsKey(grade))
		{
			return null;
		}
		
		CharacterLevelUpPriceGroup levelUpGroup = items[grade];
		
		if(!levelUpGroup.items.ContainsKey(level))
		{
			return null;
		}
		
		return levelUpGroup.items[level];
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

		items = new Dictionary<int, CharacterLevelUpPriceGroup>();
		
		for(int i=0;i<nodelist.Count;i++)
		{
			CharacterLevelUpPriceGroup getGroup = new CharacterLevelUpPriceGroup();
			CharacterLevelUpPriceInformation getInfo = new CharacterLevelUpPriceInformation();
			
			bool groupAlready = false;
			
			XmlAttributeCollection xmlAttrCollection = nodelist[i].Attributes;
			
			for(int j=0;j<xmlAttrCollection.Count;j++)
			{
				XmlAttribute attr = xmlAttrCollection[j];
				
				if(attr.Name.CompareTo("grade") == 0) {
					int key = int.Parse(attr.Value);
					
					// A grade seen before reuses the existing group, so its levels accumulate.
					if(items.ContainsKey(key))
					{
						getGroup = items[key];
						
						groupAlready = true;
					}
					else
					{
						getGroup.grade = key;
						getGroup.items = new Dictionary<int, CharacterLevelUpPriceInformation>();
					}
				}
				else if(attr.Name.CompareTo("level") == 0) {
					getInfo.level = int.Parse(attr.Value);
				}
				else if(attr.Name.CompareTo("price") == 0) {
					getInfo.price = int.Parse(attr.Value);
				}
			}
			
			// Every row needs a grade attribute, or getGroup.items is null here. A duplicate level
			// within a grade keeps the first row. Example: rows (grade 1, level 2, price 100) and
			// (1, 2, 150) keep 100.
			if(!getGroup.items.ContainsKey(getInfo.level))
			{
				getGroup.items.Add(getInfo.level, getInfo);
				
				// Reassigning an existing group stores the same object again; a new group is only
				// added once it holds a row.
				if(groupAlready)
				{
					items[getGroup.grade] = getGroup;
				}
				else
				{
					items.Add(getGroup.grade, getGroup);
				}
			}
		}
	}
}
