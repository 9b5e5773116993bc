/*
 * Holds shop entries, loaded on first access through ExcelBaseContainer.LoadData, and offers two
 * lookups over them. Both lookups scan Elements.Values instead of using the dictionary key.
 * GetList collects every entry in one category, and GetElement finds an entry by its index
 * property.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using System.Linq;

public class ShopElement 
{
    public int index { get; set; }
    
    public string name;
    public PriceType price_type;
    public int price_value;
    public ItemType item_type;
    public int item_index;
    public int item_grade;
    public int item_count;
    public ShopCategory category;
    public string description;
    public int limit_purchase;


    /// <summary>
    /// Resets every field except description.
    /// </summary>
    public void Clear() 
    {
        index = 0;
        name = string.Empty;
        price_type = PriceType.cash;
        price_value = 0;
        item_type = ItemType.etc;
        item_index = 0;
        item_grade = 0;
        item_count = 0;
        category = ShopCategory.etc;
        limit_purchase = 0;
    }
}


public class ShopContainer : ExcelBaseContainer<int, ShopElement> {

    static string localPath = Application.dataPath + "/Resources/Xmls/Common/";
    static string fileName = "Shop.xml";

    static string applicationPath = "Xmls/Common/Shop";

    static ShopContainer instance = null;
    public static ShopContainer Instance 
    {
        get 
        {
            if( null == instance ) 
            {
                instance = ScriptableObject.CreateInstance( "ShopContainer" ) as ShopContainer;
                instance.Load();
            }
            return instance;
        }
    }


    public override void Load () 
    {
        LoadData( applicationPath, "index");
    }

    /// <summary>
    /// Returns a new list in the dictionary's enumeration order, empty when no entry has the
    /// category.
    /// </summary>
    public List<ShopElement> GetList(ShopCategory category)
    {
        List<ShopElement> elements = new List<ShopElement>();
        foreach(var element in Elements.Values)
        {
            if(element.category != category) continue;
            elements.Add(element);
        }
        return elements;
    }

    public ShopElement GetElement(int shopIndex)
    {
        List<ShopElement> elements = Elements.Values.ToList<ShopElement>();

        // Returns the first entry whose index equals shopIndex, or null; the values are copied
        // into a list on every call.
        return elements.Find(x => x.index.Equals(shopIndex));

    }
}
