/*
 * Pairs a shop element with its inventory item and a noSell flag.
 */
using UnityEngine;

public class UIShopItemInformation {
	public ShopElement shopElement = null;
	public InventoryGameItem gameItem = null;
	public bool noSell = false;
}
