/*
 * Lists the special dungeons open at this moment and opens the game-ready panel for the chosen
 * one. RefreshUI runs on each enable: it filters specialDungeonInfoList against the current
 * timestamp, sorts with UIBossRaidInfoComparer, and sizes the recycling scroll view to the count.
 * The view calls onIndexChanged to fill each visible row from items. SpecialDungeonButtonClick
 * reads items by the same index, so it relies on the list from the latest refresh.
 */
using UnityEngine;
using System.Collections.Generic;

// The special dungeons (boss raids) open now, soonest to close first; choosing one opens the game-ready panel for it.
public class UIBossRaidListManager : MonoBehaviour
{
	// by stage level
	public static readonly UIBossRaidUIInfo[] UIInfos = new UIBossRaidUIInfo[]
	{
		new UIBossRaidUIInfo(LocalizationTag.UI_BOSSRAID_STAGE_FLAME, ImageTag.none, ImageTag.none, new Color32(255, 230, 120, 255), new Color32(230, 70, 20, 255)),
		new UIBossRaidUIInfo(LocalizationTag.UI_BOSSRAID_STAGE_WATER, ImageTag.none, ImageTag.none, new Color32(200, 240, 255, 255), new Color32(40, 120, 230, 255)),
		new UIBossRaidUIInfo(LocalizationTag.UI_BOSSRAID_STAGE_SOLITUDE, ImageTag.none, ImageTag.none, new Color32(230, 230, 230, 255), new Color32(120, 120, 140, 255)),
		new UIBossRaidUIInfo(LocalizationTag.UI_BOSSRAID_STAGE_LIGHT, ImageTag.none, ImageTag.none, new Color32(255, 255, 210, 255), new Color32(240, 200, 60, 255)),
		new UIBossRaidUIInfo(LocalizationTag.UI_BOSSRAID_STAGE_ABYSS, ImageTag.none, ImageTag.none, new Color32(220, 180, 255, 255), new Color32(90, 30, 140, 255)),
	};

	[HideInInspector]
	public List<UIBossRaidInfo> items = new List<UIBossRaidInfo>();

	private UIBossRaidInfoComparer _comparer = new UIBossRaidInfoComparer();
	private UIScrollViewRecycleViewer _uiScrollViewRecycleViewer;
	private UILobbyGameReady _uiLobbyGameReady;

	void OnEnable()
	{
		RefreshUI();
	}

	public void RefreshUI()
	{
		items.Clear();

		// UTC plus nine hours is passed to the Korea timestamp helper before the comparison.
		double now = CartonUnityHelper.ConvertToUnixTimeStampKorea(System.DateTime.UtcNow.AddHours(9));
		foreach (SpecialDungeonInfo info in PlayerBaseInformationManager.Instance.specialDungeonInfoList)
		{
			// A dungeon is listed when openTime <= now <= closeTime; both ends count as open.
			if (info == null || now < info.openTime || now > info.closeTime)
			{
				continue;
			}
			items.Add(new UIBossRaidInfo(info));
		}
		items.Sort(_comparer);

		if (_uiScrollViewRecycleViewer == null)
		{
			_uiScrollViewRecycleViewer = GetComponent<UIScrollViewRecycleViewer>();
		}
		if (_uiScrollViewRecycleViewer != null)
		{
			_uiScrollViewRecycleViewer.initialize(items.Count, 1, onIndexChanged, false);
		}

		UIGrid grid = GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
	}

	private void onIndexChanged(RecycleItem item)
	{
		// Rows past the end of items are left unfilled.
		if (item.index >= items.Count)
		{
			return;
		}
		UIBossRaidListItem target = item.target.GetComponent<UIBossRaidListItem>();
		if (target == null)
		{
			return;
		}
		// A row gets its manager on its first fill, so rows need no reference set beforehand.
		if (target.manager == null)
		{
			target.manager = this;
		}
		target.UpdateInformation(item.index);
	}

	public void SpecialDungeonButtonClick(int index)
	{
		if (index < 0 || index >= items.Count)
		{
			return;
		}
		// Found once and cached; if the scene has none, the click does nothing.
		if (_uiLobbyGameReady == null)
		{
			_uiLobbyGameReady = FindObjectOfType<UILobbyGameReady>();
		}
		if (_uiLobbyGameReady == null)
		{
			return;
		}

		_uiLobbyGameReady.SetStageLevel(items[index].level);
		_uiLobbyGameReady.SetGameReadyTitle(Localization.Get(items[index].UIInfo.nameLocalTag));
		_uiLobbyGameReady.SpecialDungeonButtonClick();
	}
}
