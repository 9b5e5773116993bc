/*
 * Loads the item table from a Resources XML into a dictionary keyed by item id, behind a singleton
 * created and loaded on first access. Rows are deserialized as an array and keyed through the id
 * property. Negative ids are skipped, and for a repeated id the first row is kept and the others
 * are logged. GetItemIndexList then reports which ids belong to one item type.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using UnityEngine;

/// <summary>
/// 아이템 기본 정보
/// </summary>
public class ItemElement
{
    public int _id;

    public string _name;
    public string _description;
    
    public ItemType _type;
    public string _imageTag;

    /// <summary>
    /// XmlIgnore keeps id out of the XML, since _id is already serialized; the property is what the
    /// reflection lookup during loading reads.
    /// </summary>
    [XmlIgnore]
    public int id
    {
        get { return _id; }
        set { _id = value; }
    }
}

public class ItemContainer : ScriptableObject
{
    private static ItemContainer instance;

    private static string localPath = Application.dataPath + "/Resources/Xmls/";
    private static string itemTableFileName = "Common/ItemTable.xml";
    private static string applicationPathItemTable = @"Xmls/Common/ItemTable";


    public Dictionary<int, ItemElement> _itemTable;
    
    public static ItemContainer Instance
    {
        get
        {
            if (null == instance)
            {
                instance = ScriptableObject.CreateInstance("ItemContainer") as ItemContainer;
                instance.Load();
            }
            return instance;
        }
    }

    private void Load()
    {
        // The dictionary is passed by ref so the method can create it when the field is still
        // null.
        LoadDataItemTable(applicationPathItemTable, ref _itemTable);
    }

	private void LoadDataItemTable(string loadPath, ref Dictionary<int, ItemElement> Elements)
    {
        if (Elements == null)
        {
            Elements = new Dictionary<int, ItemElement>();
        }

        Elements.Clear();

        using (XmlTextReader stream = Load_Application(loadPath))
        {
            // A missing asset gives a null reader here, which leaves the table empty instead of
            // failing.
            if (stream == null) return;
            XmlSerializer serializer = new XmlSerializer(typeof(ItemElement[]));
            ItemElement[] list = serializer.Deserialize(stream) as ItemElement[];

            if (list == null)
                return;

            foreach (var item in list)
            {
                PropertyInfo _prop = item.GetType().GetProperty("id", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // The loop ends if the row type has no id property; ItemElement defines one, so
                // its rows are keyed normally.
                if (_prop == null) break;
                int _id = (int)_prop.GetValue(item, null);
                // Id 0 is kept; only negative ids are dropped.
                if (0 <= _id)
                {
                    if (Elements.ContainsKey(_id))
                    {
                        StringBuilder str = new StringBuilder();
                        str.AppendFormat("duplication id({0})", _id);
                        Debug.Log(str.ToString());
                        continue;
                    }
                    Elements.Add(_id, item);
                }
            }
        }
    }

    private XmlTextReader Load_Application(string loadpath)
    {
        TextAsset _xmlAsset = Resources.Load(loadpath) as TextAsset;
        if (_xmlAsset == null) return null;
        XmlTextReader stream = new XmlTextReader(new StringReader(_xmlAsset.ToString()));
        stream.XmlResolver = null;
        return stream;
    }

    private FileStream Load_WindowsEditor(string loadpath)
    {
        if (!File.Exists(loadpath)) return null;
        return new FileStream(loadpath, FileMode.Open);
    }

    public void Check() { 
    }

    public List<int> GetItemIndexList(ItemType type)
    {
        List<int> idset = new List<int>();
        // Copies the values to a list and scans it, so the result follows the dictionary's
        // enumeration order; a type with no items gives an empty list.
        List<ItemElement> elements = _itemTable.Values.ToList<ItemElement>();

        foreach (var element in elements)
        {
            if (element == null)
                continue;
            if (element._type != type)
                continue;
            
            idset.Add(element._id);
        }

        return idset;
    }
}
