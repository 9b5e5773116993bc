using UnityEngine;

// The status of the character chosen in the lobby: name, level, HP and attack at that level, its price if not owned yet.
public class UIPlayerStatus : MonoBehaviour
{
	public UICharIcon charIcon;
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel hpLabel;
	public UILabel attackLabel;
	public UILabel priceLabel;

	private static UIPlayerStatus instance;
	public static UIPlayerStatus Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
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

		if (charIcon != null)
		{
			charIcon.UpdateIcon(id, level);
		}
		if (nameLabel != null)
		{
			nameLabel.text = Localization.Get(character.name);
		}
		if (descriptionLabel != null)
		{
			descriptionLabel.text = Localization.Get(character.description);
		}

		CharacterLevelUpInformation levelInfo = CharacterLevelUpXml.getCharacterLevelUp(id, level);
		if (hpLabel != null)
		{
			hpLabel.text = levelInfo != null ? CartonUnityHelper.SeperatedPointString(levelInfo.healthPoint) : string.Empty;
		}
		if (attackLabel != null)
		{
			attackLabel.text = levelInfo != null ? CartonUnityHelper.SeperatedPointString(levelInfo.attackPower) : string.Empty;
		}
		if (priceLabel != null)
		{
			priceLabel.text = owned ? string.Empty : string.Format("{0} {1}", CartonUnityHelper.SeperatedPointString(character.priceValue), character.priceType == PriceType.gold ? "GOLD" : "RUBY");
		}
	}
}
