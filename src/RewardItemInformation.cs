/*
 * Pairs an inventory item with an open flag for one reward slot.
 */
using UnityEngine;

public class RewardItemInformation{
	public InventoryGameItem item;
	public bool open;
}
