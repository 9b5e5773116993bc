/*
 * The list manager calls UpdateInformation for each visible row. It stores the row's index and
 * fills the labels from the manager's item at that index. OnClick passes the same index back to
 * manager.Buy.
 */
using UnityEngine;

// An item of a shop panel: its name, price, amount and description; clicked, the panel's list buys it.
public class UIShopListItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel priceLabel;
	public UILabel amountLabel;
	public UILabel descriptionLabel;
	public UIShopListManager manager;
	public int index = -1;

	public void UpdateInformation(int newIndex)
	{
		index = newIndex;

		ShopElement element = manager != null ? manager.items[newIndex].shopElement : null;
		// With no manager or no element the labels keep their old text, though index has already
		// changed.
		if (element == null) { return; }

		if (nameLabel != null) { nameLabel.text = Localization.Get(element.name); }
		if (priceLabel != null) { priceLabel.text = UIShopListManager.GetPriceString(element); }
		if (amountLabel != null) { amountLabel.text = string.Format("x {0}", CartonUnityHelper.SeperatedPointString(element.item_count)); }
		if (descriptionLabel != null)
		{
			descriptionLabel.text = Localization.Get(element.description);
			// The daily limit note is added only when the limit is above 0.
			if (element.limit_purchase > 0)
			{
				descriptionLabel.text += " " + string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_ONEDAYPURCHASELIMIT), element.limit_purchase);
			}
		}
	}

	void OnClick()
	{
		// Buy checks the index range itself, so the -1 of a row that was never filled buys
		// nothing.
		if (manager != null) { manager.Buy(index); }
	}
}
