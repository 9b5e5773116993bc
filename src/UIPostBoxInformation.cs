/*
 * Plain data record for one post box entry and its attached item.
 */
using UnityEngine;
public class UIPostBoxInformation
{
    public int id;
    public int stringIndex;
    public int deleteTime;
    public InventoryGameItem item;
}
