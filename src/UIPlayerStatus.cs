using UnityEngine;

// The status of the character chosen in the lobby: name, level, HP and attack at that level, its price if not owned yet.
public class UIPlayerStatus : MonoBehaviour
{
	public UICharIcon charIcon;
	public UILabel nameLabel;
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

		charIcon.UpdateIcon(id, level);
		nameLabel.text = Localization.Get(character.name);

		CharacterLevelUpInformation levelInfo = CharacterLevelUpXml.getCharacterLevelUp(id, level);
		hpLabel.text = levelInfo != null ? CartonUnityHelper.SeperatedPointString(levelInfo.healthPoint) : string.Empty;
		attackLabel.text = levelInfo != null ? CartonUnityHelper.SeperatedPointString(levelInfo.attackPower) : string.Empty;
		priceLabel.text = owned ? string.Empty : string.Format("{0} {1}", CartonUnityHelper.SeperatedPointString(character.priceValue), character.priceType == PriceType.gold ? "GOLD" : "RUBY");
	}
}
