/*
 * Reads random box definitions from an XML text resource into a table keyed by box index. Each box
 * holds its list of possible items, each item with a type, item index, grade, count and prob. The
 * table is built by the static Check or GetRandomBoxItem on first use, and later calls reuse the
 * same static instance. LoadXml walks the XML by hand with XmlDocument instead of a serializer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class RandomBoxItemInfoElement {
    public ItemType type;
    public int item_index;
    public int grade;
    public int count;
    public int prob;
}
public class RandomBoxItemElement {
    public int index;
    public string name;
    public List<RandomBoxItemInfoElement> items;
    public RandomBoxItemElement()
    {
        index = 0;
        name = string.Empty;
        items = new List<RandomBoxItemInfoElement>();
    }
}
public class RandomBoxItemXml {
    /// <summary>
    /// Filled only by LoadXml and null until it runs.
    /// </summary>
    public Dictionary<int, RandomBoxItemElement> items;
	
	static RandomBoxItemXml instance = null;
	
	string xmlFilePath = "Xmls/Common/RandomBoxItem";
	
	public RandomBoxItemXml() {
	}
	
	public static void
	Check() {
		if( null == instance) {
			instance = new RandomBoxItemXml();
			instance.LoadXml();
		}
	}
	
	public static RandomBoxItemElement
	GetRandomBoxItem( int index) {
		if( null == instance) {
			instance = new RandomBoxItemXml();
			instance.LoadXml();
		}
		RandomBoxItemElement element;
        // TryGetValue leaves element null when the index is missing, so an unknown index returns
        // null.
        instance.items.TryGetValue(index, out element);
		return element;
	}
	
	public void
	LoadXml() {

		TextAsset textAsset = null;

		XmlDocument doc = null;

		
		textAsset = Resources.Load( xmlFilePath) as TextAsset;
		doc = new XmlDocument();
        // Resources.Load returns null for a missing or non-text resource, and reading .text on it
        // then throws, so the resource must exist at xmlFilePath.
        doc.LoadXml(textAsset.text);
		
		// The descendant path selects RandomBoxElement nodes at any depth in the document.
		XmlNodeList list = doc.SelectNodes("//RandomBoxElement");
        items = new Dictionary<int, RandomBoxItemElement>();
        RandomBoxItemElement element;
        RandomBoxItemInfoElement iteminfoelement;
        foreach (XmlNode node in list) {
            element = new RandomBoxItemElement();
            // Child elements are matched by exact name; other names are ignored, and missing ones
            // keep the constructor defaults of index 0 and an empty name.
            foreach (XmlNode child in node.ChildNodes) {
                if (child.Name.Equals("index"))
                {
                    element.index = int.Parse(child.InnerText);
                }
                else if (child.Name.Equals("name"))
                {
                    element.name = child.InnerText;
                }
                else if (child.Name.Equals("item")) {

                    iteminfoelement = new RandomBoxItemInfoElement();
                    foreach (XmlNode childnode in child.ChildNodes)
                    {
                        if (childnode.Name.Equals("type")) {
                            // Enum.Parse, reached here through ItemType, is case-sensitive and
                            // throws on text that is not an ItemType member; int.Parse likewise
                            // throws on non-numeric text.
                            iteminfoelement.type = (ItemType)ItemType.Parse(typeof(ItemType),   childnode.InnerText);
                        }
                        else if (childnode.Name.Equals("item_index")) {
                            iteminfoelement.item_index = int.Parse(childnode.InnerText);
                        }
                        else if (childnode.Name.Equals("grade")) {
                            iteminfoelement.grade = int.Parse(childnode.InnerText);
                        }
                        else if (childnode.Name.Equals("count")) {
                            iteminfoelement.count = int.Parse(childnode.InnerText);
                        }
                        else if (childnode.Name.Equals("prob")) {
                            iteminfoelement.prob = int.Parse(childnode.InnerText);
                        }
                    }

                    // Each item node adds one entry, so a box lists its items in document order.
                    element.items.Add(iteminfoelement);
                }
            }

            
            // The first box with a given index is kept, and later boxes with the same index are
            // silently dropped.
            if( items.ContainsKey( element.index ) ) {
            	// Error : Duplicate Key
            }
            else {
        		items.Add( element.index, element);
            }
        }

		
		
	}
}
