/*
 * Holds drop rules in a singleton loaded on first access. Each rule pairs a stage type, stage
 * level and NPC grade with an item type, count, rate group and rate. Save writes the rules back to
 * an XML file under the project's Resources folder.
 */
using System.Xml.Serialization;
using System;
using System.IO;
using UnityEngine;

[System.Serializable]
public class NpcDropItemData : BaseContainerElement
{
    public StageType stageType;
    public int stageLevel;
    public NpcGrade npcGrade;
    public NpcDropItemType npcDropItemType;
    public int npcDropItemCount;
    public int npcDropItemRateGroup;
    public float npcDropItemRate;

    public void Clear()
    {
        this.stageType = StageType.none;
        this.stageLevel = 0;
        this.npcGrade = NpcGrade.Small;
        this.npcDropItemType = NpcDropItemType.NONE;
        this.npcDropItemCount = 0;
        this.npcDropItemRateGroup = 0;
        this.npcDropItemRate = 0f;
    }

    /// <summary>
    /// Copies every field into a new entry; name goes through ToString, so it must not be null.
    /// </summary>
    public NpcDropItemData Copy()
    {
        NpcDropItemData dest = new NpcDropItemData {
            name = this.name.ToString(),
            stageType = this.stageType,
            stageLevel = this.stageLevel,
            npcGrade = this.npcGrade,
            npcDropItemType = this.npcDropItemType,
            npcDropItemCount = this.npcDropItemCount,
            npcDropItemRateGroup = this.npcDropItemRateGroup,
            npcDropItemRate = this.npcDropItemRate,
       };
        return dest;
    }
}

public class NpcDropItemContainer : BaseContainer<NpcDropItemData>
{
    private static NpcDropItemContainer instance;

    private static string localPath = Application.dataPath + "/Resources/Xmls/";
    private static string fileName = "NpcDropItemData.xml";
    private static string applicationPath = @"Xmls/NpcDropItemData";

    public static NpcDropItemContainer Instance {
        get {
            if (null == instance)
            {
                instance = ScriptableObject.CreateInstance("NpcDropItemContainer") as NpcDropItemContainer;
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
        LoadData(applicationPath, false);
    }

    public NpcDropItemData getNpcDropItem(StageType stageType, int stageLevel, NpcGrade npcGrade)
    {
        // A linear scan that returns the first entry matching all three fields, in the
        // dictionary's enumeration order. If several entries match, the later ones are never
        // returned, and no match gives null.
        foreach (NpcDropItemData data in this.Elements.Values)
        {
            if (data.stageType != stageType)
                continue;
            if (data.stageLevel != stageLevel)
                continue;
            if (data.npcGrade != npcGrade)
                continue;

            return data;
        }
        return null;
    }
}
