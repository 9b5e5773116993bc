/*
 * Loads stage rewards from an XML text resource into a list with one entry per stage type,
 * difficulty and level. Each entry holds a reward item plus minimum and maximum exp and gold. The
 * list is built by the static Check or GetStageReward on first use and is shared through one
 * static instance. GetStageReward finds an entry by casting the stage enums to int and comparing
 * them with the stored numbers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class StageRewardElement {
    /// <summary>
    /// Type and difficulty are stored as the int values of their enums, to match the casts in
    /// GetStageReward.
    /// </summary>
    public int stage_type;
    public int stage_difficulty;
    public int stage_level;
    public int reward_item;
    public int min_exp;
    public int max_exp;
    public int min_gold;
    public int max_gold;

    public void
    Clear() {
        stage_type = 0;
        stage_difficulty = 0;
        stage_level = 0;
        reward_item = 0;
        min_exp = 0;
        max_exp = 0;
        min_gold = 0;
        max_gold = 0;
    }
}
public class StageRewardXml {
    public List<StageRewardElement> items;
	
	static StageRewardXml instance = null;

	string xmlFilePath = "Xmls/Common/StageReward";
	
	public StageRewardXml() {
	}
	
	public static void
	Check() {
		if( null == instance) {
			instance = new StageRewardXml();
			instance.LoadXml();
		}
	}
	
	public static StageRewardElement
	GetStageReward(StageType type, StageDifficulty diff, int index) {
		if( null == instance) {
			instance = new StageRewardXml();
			instance.LoadXml();
		}

        // Linear search: for example, a type that casts to 2, a difficulty that casts to 1 and
        // index 5 match the row with stage_type="2" stage_difficulty="1" stage_level="5"; null is
        // returned when no row matches.
        int rewardIndex = instance.items.FindIndex(x => x.stage_type == (int)type && x.stage_difficulty == (int)diff && x.stage_level == index);
        if (rewardIndex < 0) {
            return null;
        }

        return instance.items[rewardIndex];
	}
	
	public void
	LoadXml() {

		TextAsset textAsset = null;

		XmlDocument doc = null;

		
		textAsset = Resources.Load( xmlFilePath) as TextAsset;
		doc = new XmlDocument();
        doc.LoadXml(textAsset.text);
		
		// The path selects only the root element, so each direct child of the root becomes one
		// reward row.
		XmlNodeList list = doc.SelectNodes("(/*)");
        items = new List<StageRewardElement>();

        StageRewardElement element;
        foreach (XmlNode node in list) {
            foreach (XmlNode child in node.ChildNodes) {
                element = new StageRewardElement();
                // Values come from attributes matched by exact name; other attributes are ignored,
                // missing ones stay 0, and int.Parse throws on non-numeric text.
                foreach (XmlAttribute attribute in child.Attributes) {
                    if (attribute.Name.Equals("stage_type")) {
                        element.stage_type = int.Parse(attribute.Value);
                    }
                    else if (attribute.Name.Equals("stage_difficulty")) {
                        element.stage_difficulty = int.Parse(attribute.Value);
                    }
                    else if (attribute.Name.Equals("stage_level")) {
                        element.stage_level = int.Parse(attribute.Value);
                    }
                    else if (attribute.Name.Equals("reward_item")) {
                        element.reward_item = int.Parse(attribute.Value);
                    }
                    else if (attribute.Name.Equals("min_exp")) {
                        element.min_exp = int.Parse(attribute.Value);
                    }
                    else if (attribute.Name.Equals("max_exp")) {
                        element.max_exp = int.Parse(attribute.Value);
                    }
                    else if (attribute.Name.Equals("min_gold")) {
                        element.min_gold = int.Parse(attribute.Value);
                    }
                    else if (attribute.Name.Equals("max_gold")) {
                        element.max_gold = int.Parse(attribute.Value);
                    }
                }

                // The first row for a given type, difficulty and level is kept, and later
                // duplicates are silently dropped.
                if( items.FindIndex( x=>x.stage_type == element.stage_type && x.stage_difficulty == element.stage_difficulty && x.stage_level == element.stage_level ) < 0 ) {
                    items.Add(element);
                }
                else {
                    // Error : Duplicate Key
                }
            	
            }
        }
	}
}
