/*
 * Refresh wraps each ShopElement of the category in a UIShopItemInformation and sizes the
 * recycling view, and the rows read items by index. Buy keeps the chosen element in _buyElement
 * and opens a confirm box whose OK button calls sendDataBuyItem. That method sends krw items to
 * the in-app purchase. For any other item it checks gold or cash before sending buy_item. A second
 * Buy before the first is confirmed replaces the kept element.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkModule;

// The items of a shop panel: ShopContainer's list of its category, one UIShopListItem each, listed when the panel opens.
// An item clicked is bought after the price box: gold and cash items by buy_item, krw items (the cash products) by billing.
public class UIShopListManager : MonoBehaviour
{
	public ShopCategory category = ShopCategory.etc;
	[HideInInspector]
	public List<UIShopItemInformation> items = new List<UIShopItemInformation>();
	private UIScrollViewRecycleViewer _uiScrollViewRecycleViewer = null;
	/// <summary>
	/// Set by Buy and read by sendDataBuyItem once OK is pressed.
	/// </summary>
	private ShopElement _buyElement = null;

	void OnEnable()
	{
		Refresh();
	}

	public void Refresh()
	{
		// Cleared first so that opening the panel again does not duplicate rows.
		items.Clear();
		foreach (ShopElement element in ShopContainer.Instance.GetList(category))
		{
			UIShopItemInformation info = new UIShopItemInformation();
			info.shopElement = element;
			items.Add(info);
		}
		if (_uiScrollViewRecycleViewer == null)
		{
			_uiScrollViewRecycleViewer = GetComponent<UIScrollViewRecycleViewer>();
		}
		if (_uiScrollViewRecycleViewer != null)
		{
			_uiScrollViewRecycleViewer.initialize(items.Count, 1, onIndexChanged, false);
		}
	}

	private void onIndexChanged(RecycleItem item)
	{
		if (item.index >= items.Count)
		{
			return;
		}
		UIShopListItem target = item.target.GetComponent<UIShopListItem>();
		if (target == null)
		{
			return;
		}
		if (target.manager == null)
		{
			target.manager = this;
		}
		target.UpdateInformation(item.index);
	}

	public static string GetPriceString(ShopElement element)
	{
		if (element.price_type == PriceType.krw)
		{
			// The text comes from a localization key built from the value: a price_value of 1200
			// gives the key UI_SHOP_PRICE_KRW_1200.
			return Localization.Get("UI_SHOP_PRICE_KRW_" + element.price_value);
		}
		return CartonUnityHelper.SeperatedPointString(element.price_value);
	}

	public void Buy(int index)
	{
		if (index < 0 || index >= items.Count)
		{
			return;
		}
		_buyElement = items[index].shopElement;

		// The last argument is the krw text, or the plain number for the other price types.
		UIMessageBoxIconAmount.showOkCanel(
			string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_ITEM_BUY), Localization.Get(_buyElement.name)),
			Localization.Get(LocalizationTag.UI_MENU_BUY),
			Localization.Get(LocalizationTag.UI_MENU_CANCEL), sendDataBuyItem, null,
			_buyElement.price_type, (_buyElement.price_type == PriceType.krw) ? GetPriceString(_buyElement) : _buyElement.price_value.ToString());
	}

	void sendDataBuyItem()
	{
		switch (_buyElement.price_type)
		{
			// No balance is checked here; the purchase goes to EclipseLibManager by element name
			// and buy_item is not sent.
			case PriceType.krw:
				EclipseLibManager.Instance.InAppBuyItem(_buyElement.name);
				return;
			case PriceType.gold:
				if (PlayerBaseInformationManager.Instance.gold < _buyElement.price_value)
				{
					UIMessageBox.showAddGold();
					return;
				}
				break;
			// Every type other than krw and gold is checked against cash.
			default:
				if (PlayerBaseInformationManager.Instance.cash < _buyElement.price_value)
				{
					UIMessageBox.showAddCash();
					return;
				}
				break;
		}

		Dictionary<string, object> data = new Dictionary<string, object>();
		// buy_index is the element's own index, not the row index.
		data.Add("buy_index", _buyElement.index);
		StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.buy_item, data));
	}
}
