/*
 * Holds equipment store values per item type and grade, loaded from an XML resource into the base
 * class's Elements and keyed by EquipStoreElementKey. Load deserializes the element array and
 * indexes each entry by its _type and _grade. Check then scans the keys and records the highest
 * grade per type in GradeMaxs. The value getters call getCheckError first and return -1 for a
 * missing type/grade pair. getGradeMax depends on Check having run and returns 1 before that.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class EquipStoreContainer : ExcelBaseContainer<EquipStoreElementKey, EquipStoreElement>
{
    private static EquipStoreContainer instance;
    private static string localPath = Application.dataPath + "/Resources/Xmls/Common/";
    private static string fileName = "EquipStoreData.xml";
    private static string applicationPath = @"Xmls/Common/EquipStoreData";

    /// <summary>
    /// Highest grade seen per item type. It is filled only by Check and entries are never removed,
    /// so repeated Check calls can only raise a value.
    /// </summary>
    public Dictionary<ItemType, int> GradeMaxs = new Dictionary<ItemType, int>();


    public static EquipStoreContainer Instance
    {
        get
        {
            if (null == instance)
            {
                instance = ScriptableObject.CreateInstance("EquipStoreContainer") as EquipStoreContainer;
                // Only Load runs here; GradeMaxs stays empty until Check is called.
                instance.Load();

            }
            return instance;
        }
    }

    public override void Load()
    {
        LoadEquipStoreData(applicationPath);
    }




    #region 로드완료후 처리
    protected void LoadEquipStoreData(string loadPath)
    {

        if (Elements == null)
        {
            Elements = new Dictionary<EquipStoreElementKey, EquipStoreElement>();
        }

        Elements.Clear();

        using (XmlTextReader stream = Load_Application(loadPath))
        {
            // A missing resource leaves Elements cleared and empty.
            if (stream == null) return;
            XmlSerializer serializer = new XmlSerializer(typeof(EquipStoreElement[]));
            
            EquipStoreElement[] list = serializer.Deserialize(stream) as EquipStoreElement[];
        
            if (list == null)
                return;

            foreach (var item in list)
            {
                EquipStoreElementKey key = new EquipStoreElementKey(item._type, item._grade);
                // Add throws when a key compares equal to one already stored, so each type/grade
                // pair must appear once.
                Elements.Add(key, item);
            } 
        }
    }

    public override void Check() 
    {
        checkMaxValues();
    }
    #endregion

    #region 접근자

    /// <summary>
    /// Example: getSellPrice(type, 2) returns that row's _sellPrice, or -1 when there is no row for
    /// grade 2; grade defaults to 0.
    /// </summary>
    public int getSellPrice(ItemType type, int grade = 0) {

        getCheckError();

        EquipStoreElement el = null;
        bool result = Elements.TryGetValue(new EquipStoreElementKey(type, grade), out el);
        if (!result)
        {
            return -1;
        }
        return el._sellPrice;
    }

    public int getLevelupMax(ItemType type, int grade = 0) {

        getCheckError();

        EquipStoreElement el = null;
        bool result = Elements.TryGetValue(new EquipStoreElementKey(type, grade), out el);
        if (!result) {
            return -1;
        }
        return el._levelupMax;
    }

    public int getFeedExp(ItemType type, int grade = 0)
    {

        getCheckError();

        EquipStoreElement el = null;
        bool result = Elements.TryGetValue(new EquipStoreElementKey(type, grade), out el);
        if (!result)
        {
            return -1;
        }
        return el._feedExp;
    }

    public int GetCompoundPrice(ItemType type, int grade = 0)
    {

        getCheckError();

        EquipStoreElement el = null;
        bool result = Elements.TryGetValue(new EquipStoreElementKey(type, grade), out el);
        if (!result)
        {
            return -1;
        }
        return el._compoundPrice;
    }

    /// <summary>
    /// TryGetValue sets max to 0 on a miss, so it is reset to 1 for unknown types.
    /// </summary>
    public int getGradeMax(ItemType type) {
        int max = 1;
        if (GradeMaxs == null) return max;

        if (!GradeMaxs.TryGetValue(type, out max)) max = 1;

        return max;
    } 

    #endregion

    #region 내부접근자

    /// <summary>
    /// Example: rows for one type at grades 1, 3 and 2 leave GradeMaxs at 3 for that type.
    /// </summary>
    private void checkMaxValues() {
        foreach (KeyValuePair<EquipStoreElementKey, EquipStoreElement> item in Elements)
        {
            if (!GradeMaxs.ContainsKey(item.Key._type))
            {
                GradeMaxs.Add(item.Key._type, item.Key._grade);
            }
            else
            {
                if (item.Key._grade > GradeMaxs[item.Key._type])
                {
                    GradeMaxs[item.Key._type] = item.Key._grade;
                }
            }
        }
	}

    #endregion
}
