/*
 * Plain data for one quest step's value, reward and text ids. The XmlIgnore'd id property reads
 * and writes _id, so only _id is serialized.
 */
using System.Xml.Serialization;

using UnityEngine;

public class QuestStepElement
{
    public int _id;
    public int _step;
    public int _value;

    public int _rewardType;
    public int _rewardIndex;
    public int _rewardCount;

    public string _titleId;
    public string _descriptionId;

    public string _type;
    public string _condition;

    [XmlIgnore]
    public int id
    {
        get { return _id; }
        set { _id = value; }
    }
}
