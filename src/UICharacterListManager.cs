using UnityEngine;
using System.Collections.Generic;

// The lobby's characters, one shown at a time; a slide touch shows the next or previous one.
// The shown character is the one played: an owned one as characterId, another one for free play (freePlayCharId).
public class UICharacterListManager : MonoBehaviour
{
	public UILabel indexLabel;

	private List<int> _items = new List<int>();
	private int _selectedIndex = 0;

	private static UICharacterListManager instance;
	public static UICharacterListManager Instance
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

	public void Initialize()
	{
		_items = new List<int>(CharacterXml.getItems().Keys);
		_items.Sort();

		int characterId = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.lobbySelectedCharId);
		_selectedIndex = Mathf.Max(_items.IndexOf(characterId), 0);
		updateUI();
	}

	// moveRightFlag: the list moves to the right, the next character comes in
	public void ChangeSelectedItemIndexBySlideTouch(bool moveRightFlag)
	{
		int index = Mathf.Clamp(_selectedIndex + (moveRightFlag ? 1 : -1), 0, _items.Count - 1);
		if (index == _selectedIndex)
		{
			return;
		}
		_selectedIndex = index;

		int characterId = _items[_selectedIndex];
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.lobbySelectedCharId, characterId);
		bool owned = false;
		PlayerStatusManager.Instance.lobbyCharacterBuyStates.TryGetValue(characterId, out owned);
		if (owned)
		{
			PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.characterId, characterId);
		}
		else
		{
			PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.freePlayCharId, characterId);
		}
		updateUI();
	}

	void updateUI()
	{
		indexLabel.text = string.Format("{0} / {1}", _selectedIndex + 1, _items.Count);
		if (UIPlayerStatus.Instance != null)
		{
			UIPlayerStatus.Instance.UpdateCharacterStatus();
		}
	}
}
