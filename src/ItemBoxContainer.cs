/*
 * Reads item boxes from a Resources XML into a dictionary keyed by index; each box has an index, a
 * name and a list of typed items with counts. The static instance is created and filled on the
 * first Check or GetItemBoxItems call and reused after that.
 */
using System.Collections.Generic;
using System.Xml;

public class ItemBoxElement
{
	public int index;
    public string name;
    public List<ItemBoxItemElement> items;
}

public class ItemBoxItemElement
{
    public ItemType type;
    public int item_index;
    public int grade;
	public int count;
}

public class ItemBoxXml {
    public Dictionary<int, ItemBoxElement> items;
    static ItemBoxXml instance;
    private string xmlFilePath = "Xmls/Common/ItemBox";

    public static void Check() {
        if (instance == null) {
            instance = new ItemBoxXml();
            instance.LoadXml();
        }        
    }

    /// <summary>
    /// Returns the list held by the stored box itself, so changes a caller makes show up in later
    /// calls; an unknown index returns null.
    /// </summary>
    public static List<ItemBoxItemElement> GetItemBoxItems(int index) {
        if (instance == null) {
            instance = new ItemBoxXml(); 
            instance.LoadXml();
        }

        ItemBoxElement box;
        if (!instance.items.TryGetValue(index, out box)) {
            return null;
        }

        return box.items;
    }

    public void LoadXml() {
        UnityEngine.TextAsset xmlAsset = null;
        XmlDocument xml = null;

        xmlAsset = UnityEngine.Resources.Load(xmlFilePath) as UnityEngine.TextAsset;

        xml = new XmlDocument();
        // With no resolver, external DTDs or entities in the file are not fetched.
        xml.XmlResolver = null;
        xml.LoadXml(xmlAsset.text);
        // Matches ItemBoxElement nodes at any depth in the document.
        XmlNodeList elements = xml.SelectNodes("//ItemBoxElement");
		
		// Each load starts a fresh dictionary, replacing any earlier contents.
		items = new Dictionary<int, ItemBoxElement>();

        for (int i = 0; i < elements.Count; i++) {
            XmlNodeList childElements = elements[i].ChildNodes;

            ItemBoxElement entity = new ItemBoxElement();
            entity.items = new List<ItemBoxItemElement>();
            
            for (int j = 0; j < childElements.Count; j++) {
                // Child names are matched exactly and case-sensitively, and unknown children are
                // skipped. int.Parse throws on text that is not a whole number.
                if (childElements[j].Name.Equals("index"))
                {
                    entity.index = int.Parse(childElements[j].InnerText);
                }
                else if (childElements[j].Name.Equals("name"))
                {
                    entity.name = childElements[j].InnerText;
                }
                else if (childElements[j].Name.Equals("item"))
                {
                    XmlNodeList itemFields = childElements[j].ChildNodes;

                    ItemBoxItemElement item = new ItemBoxItemElement();
                    for (int k = 0; k < itemFields.Count; k++)
                    {
                        if (itemFields[k].Name.Equals("type"))
                        {
                            // Enum.Parse accepts a member name or a number, matched
                            // case-sensitively, and throws on anything else.
                            item.type = (ItemType)System.Enum.Parse(typeof(ItemType), itemFields[k].InnerText);
                        }
                        else if (itemFields[k].Name.Equals("item_index")) 
                        {
                            item.item_index = int.Parse(itemFields[k].InnerText);
                        }
                        else if (itemFields[k].Name.Equals("grade"))
                        {
                            item.grade = int.Parse(itemFields[k].InnerText);
                        }
                        else if (itemFields[k].Name.Equals("count"))
                        {
                            item.count = int.Parse(itemFields[k].InnerText);
                        }                        
                    }
                    entity.items.Add(item);
                }
            }

            // A box without an index child keeps index 0. When two boxes share an index, the first
            // is kept and later ones are dropped.
            if (!items.ContainsKey(entity.index))
            {
                items.Add(entity.index, entity);
            }
        }        
    } 
}
