using UnityEngine;
using System.Collections.Generic;
using NetworkModule;

// The status of the character chosen in the lobby: name, level, HP and attack at that level, its price if not owned yet.
// Not owned: the buy button (buy_character, its price in gold or cash from Character data) and free play (UILobbyGameReady);
// owned: the level-up button (levelup_character, the price of its grade and level from CharacterLevelUpPrice data).
public class UIPlayerStatus : MonoBehaviour
{
	public UICharIcon charIcon;
	public UILabel nameLabel;
	public UILabel hpLabel;
	public UILabel attackLabel;
	public UILabel priceLabel;
	public UIButton buyButton;
	public UIButton levelupButton;
	public GameObject freePlayButton;

	private static UIPlayerStatus instance;
	public static UIPlayerStatus Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
		if (buyButton != null)
		{
			buyButton.onClick.Add(new EventDelegate(this, "OnBuyButtonClick"));
		}
		if (levelupButton != null)
		{
			levelupButton.onClick.Add(new EventDelegate(this, "OnLevelupButtonClick"));
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void UpdateCharacterStatus()
	{
		int id = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.lobbySelectedCharId);
		CharacterInformation character = CharacterXml.getCharacter(id);
		if (character == null)
		{
			return;
		}

		bool owned = false;
		PlayerStatusManager.Instance.lobbyCharacterBuyStates.TryGetValue(id, out owned);
		int level = owned ? PlayerStatusManager.Instance.GetCharacterLevel(id) : 1;

		charIcon.UpdateIcon(id, level);
		nameLabel.text = Localization.Get(character.name);

		CharacterLevelUpInformation levelInfo = CharacterLevelUpXml.getCharacterLevelUp(id, level);
		hpLabel.text = levelInfo != null ? CartonUnityHelper.SeperatedPointString(levelInfo.healthPoint) : string.Empty;
		attackLabel.text = levelInfo != null ? CartonUnityHelper.SeperatedPointString(levelInfo.attackPower) : string.Empty;
		priceLabel.text = owned ? string.Empty : string.Format("{0} {1}", CartonUnityHelper.SeperatedPointString(character.priceValue), character.priceType == PriceType.gold ? "GOLD" : "RUBY");

		if (buyButton != null)
		{
			NGUITools.SetActive(buyButton.gameObject, !owned);
		}
		if (levelupButton != null)
		{
			NGUITools.SetActive(levelupButton.gameObject, owned);
		}
		NGUITools.SetActive(freePlayButton, !owned);
	}

	// refused here: owned, not enough gold or cash (the add-gold / add-cash boxes)
	public void OnBuyButtonClick()
	{
		int id = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.lobbySelectedCharId);
		CharacterInformation character = CharacterXml.getCharacter(id);
		bool owned = false;
		PlayerStatusManager.Instance.lobbyCharacterBuyStates.TryGetValue(id, out owned);
		if (character == null || owned)
		{
			return;
		}
		if (character.priceType == PriceType.gold && PlayerBaseInformationManager.Instance.gold < character.priceValue)
		{
			UIMessageBox.showAddGold();
			return;
		}
		if (character.priceType == PriceType.cash && PlayerBaseInformationManager.Instance.cash < character.priceValue)
		{
			UIMessageBox.showAddCash();
			return;
		}
		sendData(PacketInfo.buy_character, id);
	}

	// refused here: not owned, the last level (no price), not enough gold
	public void OnLevelupButtonClick()
	{
		int id = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.lobbySelectedCharId);
		bool owned = false;
		PlayerStatusManager.Instance.lobbyCharacterBuyStates.TryGetValue(id, out owned);
		if (!owned)
		{
			return;
		}
		CharacterLevelUpPriceInformation price = CharacterLevelUpPriceXml.getCharacterLevelUpPrice(CharacterXml.getCharacter(id).grade, PlayerStatusManager.Instance.GetCharacterLevel(id));
		if (price == null)
		{
			UIMessageBox.showOk(Localization.Get(LocalizationTag.SERVER_MESSAGE_20025), Localization.Get(LocalizationTag.UI_MENU_OK), null);
			return;
		}
		if (PlayerBaseInformationManager.Instance.gold < price.price)
		{
			UIMessageBox.showAddGold();
			return;
		}
		sendData(PacketInfo.levelup_character, id);
	}

	void sendData(PacketInfo packet, int id)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("character", id);
		StartCoroutine(NetworkManager.Instance.sendData(packet, data, true));
	}
}
