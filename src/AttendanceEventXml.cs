/*
 * Loads attendance rewards from an XML text resource into a dictionary keyed by day and hands them
 * out as a list. Check must run before GetList, which otherwise returns an empty list. LoadXml
 * finds every AttendanceElement node, treats each of its children as one reward, and reads that
 * child's own children as the reward's fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

/// <summary>
/// One day's reward; any field missing from the XML keeps its default here.
/// </summary>
public class AttendanceElement
{
	public int day = 0;
	public ItemType item_type = ItemType.none;
	public int item_index = 0;
	public int item_grade = 0;
    public int item_count = 0;
}

public class AttendanceEventXml
{
	public Dictionary<int, AttendanceElement> items;

	private static AttendanceEventXml instance = null;
	private string xmlFilePath = "Xmls/Common/Event/AttendanceEvent";

	public static void Check()
	{
		if (instance == null)
		{
			instance = new AttendanceEventXml();
			instance.LoadXml();
		}
	}

	public static List<AttendanceElement> GetList()
	{
		List<AttendanceElement> list = new List<AttendanceElement>();

		// Before Check has run there is no instance, so callers get an empty list rather than
		// null.
		if (instance == null) return list;

		// The order follows the dictionary's enumeration, which is not guaranteed to be sorted by
		// day.
		list = instance.items.Values.ToList();

		return list;
	}

	public void LoadXml()
	{
		TextAsset txtAsset = null;
		XmlDocument xmlDoc = null;

		txtAsset = Resources.Load(xmlFilePath) as TextAsset;

		xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(txtAsset.text);
		XmlNodeList nodelist = xmlDoc.SelectNodes("//AttendanceElement");

		items = new Dictionary<int, AttendanceElement>();

		XmlNodeList itemNodes, fieldNodes;
		AttendanceElement element;

		for (int i = 0; i < nodelist.Count; i++)
		{
			itemNodes = nodelist[i].ChildNodes;
			for (int j = 0; j < itemNodes.Count; j++)
			{
				fieldNodes = itemNodes[j].ChildNodes;
				element = new AttendanceElement();

				for (int k = 0; k < fieldNodes.Count; k++)
				{
					if (fieldNodes[k].Name.Equals("day"))
					{
						element.day = int.Parse(fieldNodes[k].InnerText);
					}
					else if (fieldNodes[k].Name.Equals("item_type"))
					{
						// Enum.Parse throws on a name that is not in ItemType. Numeric text parses
						// to any number, and the IsDefined check turns undefined numbers into
						// none.
						element.item_type = (ItemType)System.Enum.Parse(typeof(ItemType), fieldNodes[k].InnerText);
						if (!System.Enum.IsDefined(typeof(ItemType), element.item_type))
						{
							element.item_type = ItemType.none;
						}
					}
					else if (fieldNodes[k].Name.Equals("item_index"))
					{
						element.item_index = int.Parse(fieldNodes[k].InnerText);
					}
					else if (fieldNodes[k].Name.Equals("item_grade"))
					{
						element.item_grade = int.Parse(fieldNodes[k].InnerText);
					}
                    else if (fieldNodes[k].Name.Equals("item_count"))
                    {
                        element.item_count = int.Parse(fieldNodes[k].InnerText);
                    }
				}
				// For a duplicate day the first entry wins; rewards with no day field all collide
				// on day 0.
				if (!items.ContainsKey(element.day))
				{
					items.Add(element.day, element);
				}
			}
		}
	}
}
