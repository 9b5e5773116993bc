using UnityEngine;

// A booster of the game-ready panel: checked, it goes into the next run. One owned is used up, else its gold price is held
// back here (UILobbyGameReady gives it back before start_game, where the server takes the price).
public class UILobbyItemListItem : MonoBehaviour
{
	public UISprite iconSprite;
	public UILabel countLabel;
	public UILabel priceLabel;
	public GameObject checkMark;
	public UILobbyItemListMananger manager;
	public int index = -1;

	int _count = 0;
	int _price = 0;

	public void SetCount(int count)
	{
		_count = count;
		countLabel.text = _count > 0 ? string.Format("x {0}", _count) : string.Empty;
	}

	public void SetIcon(ImageTag imageTag)
	{
		CartonUnityHelper.ChangeIconImage(imageTag, iconSprite);
	}

	public void SetPrice(int price)
	{
		_price = price;
		priceLabel.text = CartonUnityHelper.SeperatedPointString(_price);
	}

	// init: shows the state kept from before, without describing it as the chosen item
	public void SetCheck(bool check, bool init)
	{
		NGUITools.SetActive(checkMark, check);

		if (!init && manager != null)
		{
			manager.SetSelectedItemInfo(check ? index : -1);
		}
	}

	void OnClick()
	{
		bool[] purchased = PlayerStatusManager.Instance.purchasedLobbyItems;
		if (index < 0 || index >= purchased.Length) { return; }

		bool check = !purchased[index];
		if (_count <= 0)
		{
			// unchecking gives back only what was held back in this lobby visit
			int gold = check ? -_price : Mathf.Min(_price, PlayerStatusManager.Instance.usedGoldToBuyLobbyItem);
			if (PlayerBaseInformationManager.Instance.gold + gold < 0)
			{
				UIMessageBox.showAddGold();
				return;
			}
			PlayerBaseInformationManager.Instance.gold += gold;
			PlayerStatusManager.Instance.usedGoldToBuyLobbyItem -= gold;
			UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.gold);
		}

		purchased[index] = check;
		SetCheck(check, false);
	}
}
