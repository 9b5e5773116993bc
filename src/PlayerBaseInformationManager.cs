using System.Collections.Generic;

/// <summary>
/// The player's state as the server sent it (NetworkManager fills it from the replies): identity, money, AP, exp,
/// characters, equipment, inventory, posts, records. The lobby and the stages read it.
/// </summary>
public class PlayerBaseInformationManager
{
	public class StageInfo
	{
		public string stageKey;		// the key start_game gave, sent back with stage_clear and end_game
	}

	private static PlayerBaseInformationManager instance;

	public int appVersion;			// from the CDN's appVersion.txt; reset() keeps it

	public int USER_ID;
	public string USER_NAME;

	public int gold;
	public int cash;
	public int AP;
	public int ApChargeTime;		// seconds until the next AP
	public int preApVal;			// AP before the last reward, to show how much was added
	public int exp;
	public int adCount;

	public int maxNormalStageDifficulty;
	public int[] maxScores;

	public Dictionary<int, int> lobbyItem;			// lobby item index, count
	public List<PlayerCharacter> playerCharacList;
	public Dictionary<int, int> characterLevels;	// character id, level

	public List<int> weaponList;		// per weapon slot: uid of the equipped weapon, 0 if empty
	public List<int> artifactList;		// per artifact slot: uid of the equipped artifact, 0 if open and empty, -1 if sealed
	public List<InventoryGameItem> inventoryList;
	public int inventoryMaxCount;

	public List<UIPostBoxInformation> postList;
	public List<SpecialDungeonInfo> specialDungeonInfoList;
	public StageInfo currentStageInfo;

	public static PlayerBaseInformationManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new PlayerBaseInformationManager();
				instance.reset();
			}
			return instance;
		}
	}

	public void reset()
	{
		USER_ID = 0;
		USER_NAME = string.Empty;
		gold = 0;
		cash = 0;
		AP = 0;
		ApChargeTime = 0;
		preApVal = 0;
		exp = 0;
		adCount = 0;
		maxNormalStageDifficulty = 0;
		maxScores = new int[3];
		lobbyItem = new Dictionary<int, int>();
		playerCharacList = new List<PlayerCharacter>();
		characterLevels = new Dictionary<int, int>();
		weaponList = new List<int>();
		artifactList = new List<int>();
		inventoryList = new List<InventoryGameItem>();
		inventoryMaxCount = 0;
		postList = new List<UIPostBoxInformation>();
		specialDungeonInfoList = new List<SpecialDungeonInfo>();
		currentStageInfo = new StageInfo();
	}

	public int getCharacterLevelByChararcterId(int id)
	{
		int level = 0;
		characterLevels.TryGetValue(id, out level);
		return level;
	}

	public PlayerInventory[] GetEquipedWeapons()
	{
		return getEquiped(weaponList, Constants.WEAPON_SLOT_COUNT);
	}

	public PlayerInventory[] GetEquipedArtifacts()
	{
		return getEquiped(artifactList, Constants.ARTIFACT_SLOT_COUNT);
	}

	// one entry per slot, null where nothing is equipped
	private PlayerInventory[] getEquiped(List<int> slots, int slotCount)
	{
		PlayerInventory[] equiped = new PlayerInventory[slotCount];
		for (int i = 0; i < slotCount && i < slots.Count; ++i)
		{
			if (slots[i] <= 0)
			{
				continue;
			}
			InventoryGameItem item = inventoryList.Find(x => x.uid == slots[i]);
			if (item == null)
			{
				continue;
			}
			PlayerInventory inven = new PlayerInventory();
			inven.index = item.index;
			inven.exp = item.exp;
			inven.equipmentGrade = item.grade;
			equiped[i] = inven;
		}
		return equiped;
	}
}
