/*
 * Holds one tutorial step's number, image index, image X offset and description localization tag.
 */
using System.Xml.Serialization;
using UnityEngine;


public class TutorialElement
{
    public int step { get; set; }
    public int imageIndex;
    public float imageOffsetX;
    public LocalizationTag descLocalTag;
}
