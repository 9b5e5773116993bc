/*
 * Shows a message box with a price icon and amount, using one scene instance that Awake finds and
 * OnDestroy clears. Each static show method returns silently when there is no instance. Otherwise
 * it sets the box type and fills the price UI, then hands the text and callbacks to the base
 * ShowMessageBox. CheckAndHide dismisses an open box by acting as its cancel button for ok/cancel
 * boxes and as its ok button otherwise.
 */
using UnityEngine;

public class UIMessageBoxIconAmount : UIMessageBox {
	private static UIMessageBoxIconAmount instance;

	public UISprite priceTypeSprite;
	public UILabel priceLabel;

	void Awake()
	{
		instance = FindObjectOfType(typeof(UIMessageBoxIconAmount)) as UIMessageBoxIconAmount;
	}

	void OnDestroy()
	{
		instance = null;
	}

	public static new bool IsShow()
	{
		if (instance == null) return false;
		return instance.checkShow();
	}
	
	public static void showOk(string message, string okButton, buttonClick okButtonClick, PriceType priceType, int price)
	{
		if (instance == null) return;
		instance.type = UIMessageBox.showType.ok;
		// The int price is turned into a string so every overload shares the string path.
		instance.ShowMessageBox(message, okButton, string.Empty, okButtonClick, null, priceType, price.ToString());
	}
	
	public static void showOkCanel(string message, string okButton, string cancelButton, buttonClick okButtonClick, buttonClick cancelButtonClick, PriceType priceType, int price)
	{
		if (instance == null) return;
		instance.type = UIMessageBox.showType.okCancel;
		instance.ShowMessageBox(message, okButton, cancelButton, okButtonClick, cancelButtonClick, priceType, price.ToString());
	}

	public static void showOkCanel(string message, string okButton, string cancelButton, buttonClick okButtonClick, buttonClick cancelButtonClick, PriceType priceType, string price)
	{
		if (instance == null) return;
		instance.type = UIMessageBox.showType.okCancel;
		instance.ShowMessageBox(message, okButton, cancelButton, okButtonClick, cancelButtonClick, priceType, price);
	}

	public void ShowMessageBox(string message, string okButton, string cancelButton, buttonClick okButtonClick, buttonClick cancelButtonClick, PriceType priceType, string price)
	{
		setAmountUI(priceType, price);
		ShowMessageBox(message, okButton, cancelButton, okButtonClick, cancelButtonClick, showType.none);
	}

	void setAmountUI(PriceType priceType, string price)
	{
		if (priceTypeSprite != null)
		{
			// Any price type other than gold or krw keeps the cash icon; krw gets no icon tag.
			ImageTag imageTag = ImageTag.CASH;
			switch (priceType)
			{
				case PriceType.gold:
					imageTag = ImageTag.GOLD;
					break;
				case PriceType.krw:
					imageTag = ImageTag.none;
					break;
			}
			CartonUnityHelper.ChangeIconImage(imageTag, priceTypeSprite);
		}
		if (priceLabel != null)
		{
			// For any type other than krw the price must parse as an int or int.Parse throws. For
			// example, "1500" with gold becomes 1500 before SeperatedPointString formats it, while
			// krw text is shown unchanged.
			priceLabel.text = (priceType == PriceType.krw) ? price : CartonUnityHelper.SeperatedPointString(int.Parse(price));
		}
	}

	public static new bool CheckAndHide()
	{
		if (instance == null)
			return false;
		if (IsShow() == false)
			return false;

		switch (instance.type)
		{
			case UIMessageBox.showType.okCancel:
				instance.onCancelButtonClick();
				break;

			case UIMessageBox.showType.ok:
			default:
				instance.onOkButtonClick();
				break;
		}
		
		return true;
	}
}
