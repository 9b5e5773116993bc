/*
 * Loads character definitions from an XML resource into a dictionary keyed by id. Each child of
 * the root element is one character, and its attributes are read by name; unknown attributes are
 * ignored. The static accessors load the table on first use, so Check is optional. getItems
 * returns the stored dictionary itself rather than a copy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class CharacterInformation
{
	public int id;
	public int grade;
	public string name;
	public string description;
	public PriceType priceType;
	public int priceValue;

	public float burstGageMax;
	public float superBurstGageMax;
	public int superBurstCountMax;
}

public class CharacterXml
{
	public Dictionary<int, CharacterInformation> items;
	public readonly int ABILITY_COUNT = 4;
	private static CharacterXml instance = null;
	private string xmlFilePath = "Xmls/Common/Character";
	
	public static void Check()
	{
		if(instance == null)
		{
			instance = new CharacterXml();
			instance.LoadXml();
		}
	}

	/// <summary>
	/// Returns null for an unknown id.
	/// </summary>
	public static CharacterInformation getCharacter(int id)
	{
		if(instance == null)
		{
			instance = new CharacterXml();
			instance.LoadXml();
		}

		CharacterInformation info;

		if (!instance.items.TryGetValue(id, out info)) {
			return null;
		}

		return info;
	}

	public static int getCount()
	{
		if(instance == null){
			instance = new CharacterXml();
			instance.LoadXml();
		}

		// Counts distinct ids, because duplicate rows are dropped during loading.
		return instance.items.Count;
	}

	/// <summary>
	/// Changes made to the returned dictionary change what later lookups see.
	/// </summary>
	public static Dictionary<int, CharacterInformation> getItems()
	{
		if (instance == null) {
			instance = new CharacterXml ();
			instance.LoadXml();
		}

		return instance.items;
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

		items = new Dictionary<int, CharacterInformation>();
		
		for(int i=0;i<nodelist.Count;i++)
		{
			CharacterInformation getInfo = new CharacterInformation();
			
			XmlAttributeCollection xmlAttrCollection = nodelist[i].Attributes;
			for(int j=0;j<xmlAttrCollection.Count;j++)
			{
				XmlAttribute attr = xmlAttrCollection[j];
	
				if(attr.Name.CompareTo("id") == 0) {
					getInfo.id = int.Parse(attr.Value);
				}
				else if(attr.Name.CompareTo("grade") == 0) {
					getInfo.grade = int.Parse(attr.Value);
				}
				else if(attr.Name.CompareTo("name") == 0) {
					getInfo.name = attr.Value;
				}
				else if(attr.Name.CompareTo("description") == 0) {
					getInfo.description = attr.Value;
				}
				else if(attr.Name.CompareTo("priceType") == 0) {
					// Enum.Parse throws on a name that is not in PriceType. Numeric text outside
					// the defined values falls back to cash.
					getInfo.priceType = (PriceType)System.Enum.Parse(typeof(PriceType), attr.Value);
					if(!System.Enum.IsDefined(typeof(PriceType), getInfo.priceType))
					{
						getInfo.priceType = PriceType.cash;
					}
				}
				else if(attr.Name.CompareTo("priceValue") == 0) {
					getInfo.priceValue = int.Parse(attr.Value);
				}
				else if(attr.Name.CompareTo("burstGageMax") == 0) {
					// InvariantCulture makes "1.5" parse the same on every device locale; the
					// int.Parse calls use the current culture.
					getInfo.burstGageMax = float.Parse(attr.Value, System.Globalization.CultureInfo.InvariantCulture);
				}
				else if(attr.Name.CompareTo("superBurstGageMax") == 0) {
					getInfo.superBurstGageMax = float.Parse(attr.Value, System.Globalization.CultureInfo.InvariantCulture);
				}
				else if(attr.Name.CompareTo("superBurstCountMax") == 0) {
					getInfo.superBurstCountMax = int.Parse(attr.Value);
				}
			}
			
			// For a duplicate id the first row wins; rows with no id attribute collide on id 0.
			if(!items.ContainsKey(getInfo.id))
			{
				items.Add(getInfo.id, getInfo);
			}
		}
	}
}
