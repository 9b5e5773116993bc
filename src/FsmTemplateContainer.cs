/*
 * Keeps named pairs of attack and move FSM templates in a singleton loaded on first access. Only
 * the template names are serialized. initElement turns them into FsmTemplate assets through
 * Resources.Load, and a name that matches no asset leaves that reference null. Entries are found
 * by exact key, or in getPrefabFsmNames by every key that contains a prefab name.
 */
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;

[System.Serializable]
public class FsmTemplateElement : BaseContainerElement
{
    /// <summary>
    /// XmlIgnore keeps the asset references out of the XML; the name fields below are what gets
    /// stored.
    /// </summary>
    [XmlIgnore] public FsmTemplate attackFsm;
    [XmlIgnore] public FsmTemplate moveFsm;

    [HideInInspector] public string attackFsmName;
    [HideInInspector] public string moveFsmName;

    public void Clear()
    {
        this.name = string.Empty;
        this.attackFsm = null;
        this.moveFsm = null;

        this.attackFsmName = string.Empty;
        this.moveFsmName = string.Empty;

    }

    /// <summary>
    /// The templates are copied shallowly: the new entry points to the same FsmTemplate assets.
    /// </summary>
    public FsmTemplateElement Copy()
    {
        FsmTemplateElement dest = new FsmTemplateElement
        {
            name = this.name,
            attackFsm = this.attackFsm,
            moveFsm = this.moveFsm,

            attackFsmName = this.attackFsmName,
            moveFsmName = this.moveFsmName
        };




        return dest;
    }
}

public class FsmTemplateContainer : BaseContainer<FsmTemplateElement>
{
    private static FsmTemplateContainer instance;
    private static string localPath = Application.dataPath + "/AssetDatas/Xmls/Managed/";
    private static string fileName = "FsmTemplateData.xml";
    private static string AssetBundleName = "FsmTemplateData";
    private static string applicationPath = @"Xmls/FsmTemplateData";

    public static FsmTemplateContainer Instance
    {
        get
        {
            if (null == instance)
            {
                instance = ScriptableObject.CreateInstance("FsmTemplateContainer") as FsmTemplateContainer;
                instance.Load();

            }
            return instance;
        }
    }

    public override void Save()
    {
        string savePath = Path.Combine(localPath, fileName);
        SaveData(savePath);
    }

    public override void Load()
    {
        LoadData(AssetBundleName, true);
    }

    protected override void initElement(FsmTemplateElement entry)
    {
        entry.attackFsm = Resources.Load(entry.attackFsmName, typeof(FsmTemplate)) as FsmTemplate;

        entry.moveFsm = Resources.Load(entry.moveFsmName, typeof(FsmTemplate)) as FsmTemplate;
    }

    public FsmTemplateElement Find(string key)
    {
        // A null or empty key returns null without a lookup.
        if (string.IsNullOrEmpty(key)) return null;

        FsmTemplateElement el = null;
        if (Elements.TryGetValue(key, out el))
        {
            return el;
        }

        return null;
    }
    // 프리팹 이름을 찾아서 해당 Fsm들의 이름을 모두 가져옴.
    public List<string> getPrefabFsmNames(string prefabName) {
        List<string> names = new List<string>();
        foreach (string key in Elements.Keys)
        {
            // This is a substring match, so a prefab name that is part of another prefab's name
            // also picks up that prefab's keys, and an empty name returns every key.
            if(key.Contains(prefabName))
            {
                names.Add(key);
            }
        }
        return names;
    }
}
