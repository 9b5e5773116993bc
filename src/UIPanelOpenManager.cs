/*
 * Tracks which NGUI panels are open as a single scene component, with static entry points that
 * forward to the live instance and do nothing when there is none. The first open or close call, or
 * Start, deactivates every active UIPanel except those in excludes and then activates wakeups.
 * From then on, panels holds only what this manager has opened. clickOpen replaces the open set
 * with its targets, clickJustOpenClose adds or removes targets without touching the rest, and
 * CloseAllPanel empties the set. Each records the new panelOpenState and refreshes the group, the
 * inventory sorting and the markers; clickOpen and clickJustOpenClose can also record a back
 * target.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelOpenManager : MonoBehaviour
{
    /// <summary>
    /// Lobby-side states run from 0 to 23 and in-game states start at 100; none (-1) is the state
    /// DoCloseAllPanel sets.
    /// </summary>
    public enum panelOpenState
    {
        none = -1,
        lobby = 0,
        reward = 1,
        equipment = 2, 
        equipmentSlotSelect = 3,
        equipmentItemMenu = 4, 
        equipmentWeaponLevelup = 5, 
        equipmentWeaponCompound = 6,
        equipmentSelling = 7,
        equipmentItemCatalogue = 8,
        quest = 9, 
        option = 10,
        readyGame = 11,
        readyGameStageType = 12, 
        readyGameStageEpisode = 13,
        postBox = 14, 
        postContent = 15,
        shopEquipment = 16, 
        shopCash = 17,
        shopGold = 18,
        shopAp = 19,
        shopPackage = 20,
        noticeBoard = 21,
        optionCredits = 22,
        attendanceBoard = 23,
        // Ingame
        inGame = 100, 
        inGamePause = 101, 
        inGameGameOver = 102, 
        inGameContiue = 103,
        inGameQuit = 104,
    }

    /// <summary>
    /// Coarse grouping of states, derived only through getPanelOpenGroup and used to highlight
    /// group buttons.
    /// </summary>
    public enum panelOpenGroup
    { 
        none = -1,
        lobby = 0,
        shop = 1,
        equipment = 2,
        quest = 3,
        option = 4,
        postBox = 5,
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; if several managers wake, the last one to run Awake
    /// is the one the static methods use.
    /// </summary>
    private static UIPanelOpenManager instance;
    /// <summary>
    /// The object that triggered the last doClickOpen; together with currentPanelOpenState it lets
    /// a repeated open of the same UI be ignored.
    /// </summary>
    public GameObject clicked;
    /// <summary>
    /// The UIPanelOpen whose OnClick moveBack replays; cleared by DoCloseAllPanel.
    /// </summary>
    public UIPanelOpen backTo;
    public panelOpenState currentPanelOpenState;
    public panelOpenGroup currentPanelOpenGroup;
    /// <summary>
    /// Panels that initialize leaves in their current active state.
    /// </summary>
    public UIPanel[] excludes;
    /// <summary>
    /// Panels forced active after the deactivation pass in initialize.
    /// </summary>
    public UIPanel[] wakeups;

    /// <summary>
    /// GameObjects this manager opened, not every panel in the scene; it is created in initialize,
    /// so each method that reads it first makes sure initialize has run.
    /// </summary>
    public List<GameObject> panels;

    public List<UIButtonPanelOpenGroupMarker> buttonPanelOpenGroupMarkers = new List<UIButtonPanelOpenGroupMarker>();
    public List<UISpritePanelOpenStateMarker> spritePanelOpenStateMarkers = new List<UISpritePanelOpenStateMarker>();

	/// <summary>
	/// When false, DoCheckPanelOpenGroup returns at once: currentPanelOpenGroup keeps its old value
	/// and no markers or inventory sorting are refreshed.
	/// </summary>
	public bool CheckPanelOpenGroupFlag;

    /// <summary>
    /// Makes initialize run exactly once, whether Start or an earlier open or close call reaches it
    /// first.
    /// </summary>
    bool initializeFlag;
    
    private UIItemCatalogueViewer _uiItemCatalogueViewer;

    /// <summary>
    /// Deferred clicks keyed by string: the first registration for a key wins, and the entry is
    /// dropped once it fires.
    /// </summary>
    private Dictionary<string, UIPanelOpen> savedNext = new Dictionary<string, UIPanelOpen>();


    private void Awake()
    {
        instance = this;
        // May be null when no viewer exists; doClickOpen checks before using it.
        _uiItemCatalogueViewer = FindObjectOfType<UIItemCatalogueViewer>();
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void Start()
    {
        if (!initializeFlag)
        {
            initialize();
            initializeFlag = true;
        }
    }

    private void initialize()
    {
        panels = new List<GameObject>();
        // Unity returns only active objects here, so panels that are already inactive are left
        // untouched.
        UIPanel[] children = FindObjectsOfType<UIPanel>();
        if (children != null && children.Length > 0)
        {
            foreach (UIPanel p in children)
            {
                // Despite its name, this marks a panel listed in excludes, which is kept as it is
                // instead of being deactivated.
                bool isActive = false;
                if (excludes != null && excludes.Length > 0)
                {
                    foreach (UIPanel e in excludes)
                    {
                        if (p == e)
                        {
                            isActive = true;
                            break;
                        }
                    }
                }
                if (!isActive)
                {
                    NGUITools.SetActive(p.gameObject, false);
                }
            }
        }
        // Runs after the deactivation pass, so a panel that is both found above and listed here
        // ends up active.
        if (wakeups != null && wakeups.Length > 0)
        {
            foreach (UIPanel awake in wakeups)
            {
                if (!NGUITools.GetActive(awake.gameObject))
                {
                    NGUITools.SetActive(awake.gameObject, true);
                }
            }
        }
    }

    public static void setBackto(UIPanelOpen uiPanelOpen)
    {
        if (instance == null) {
            return;
        }
        instance.backTo = uiPanelOpen;
    }

    /// <summary>
    /// Replays the recorded back target's click; does nothing if no manager or back target exists.
    /// </summary>
    public static void moveBack()
    {
        if (instance != null && instance.backTo != null)
        {
            instance.backTo.OnClick();
        }
    }

    public static void moveNext(string key)
    {
        if (instance == null)
        {
            return;
        }
        instance.DoMoveNext(key);
    }

    /// <summary>
    /// True only when the current state is one of currents and next is not in currents, meaning the
    /// move leaves that set. Example: current shopCash, currents {shopCash, shopGold}: next
    /// shopGold gives false, next lobby gives true. If the current state is not in currents, the
    /// result is false.
    /// </summary>
    public static bool isPanelOpenStateChanging(panelOpenState[] currents, panelOpenState next)
    {
        if (instance == null || currents == null || currents.Length <= 0)
        {
            return false;
        }
        bool found = false;
        foreach (panelOpenState c in currents)
        {
            if (instance.currentPanelOpenState == c)
            {
                foreach (panelOpenState n in currents)
                {
                    if (n == next)
                    {
                        found = true;
                        break;
                    }
                }
                return found ? false : true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only when the manager is in current and next is a different state.
    /// </summary>
    public static bool isPanelOpenStateChanging(panelOpenState current, panelOpenState next)
    {
        if (instance == null)
        {
            return false;
        }
        if (instance.currentPanelOpenState == current && next != current)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only when an instance exists and next equals target.
    /// </summary>
    public static bool isPanelOpenStateChanging(panelOpenState next, panelOpenState target, bool duplicatable)
    {
        if (instance == null)
        {
            return false;
        }
        if (next == target)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Falls back to lobby when no manager exists, not to none.
    /// </summary>
    public static panelOpenState getPanelOpenState()
    {
        if (instance == null)
        {
            return panelOpenState.lobby;
        }
        return instance.currentPanelOpenState;
    }

    public static panelOpenGroup GetPanelOpenGroup()
    {
        if (instance == null)
        {
            return panelOpenGroup.lobby;
        }
        return instance.currentPanelOpenGroup;
    }

	public static void CheckPanelOpenGroup()
	{
		if (instance == null)
		{
			return;
		}
		instance.DoCheckPanelOpenGroup();
	}

    public static void SaveNext(string key, UIPanelOpen clicked)
    {
        if (instance == null)
        {
            return;
        }
        instance.DoSaveNext(key, clicked);
    }

    /// <summary>
    /// Opens or closes the given panels on top of the current set, unlike clickOpen, which also
    /// closes everything that is not a target.
    /// </summary>
    public static void clickJustOpenClose(UIPanel[] targets, UIPanelOpen backTo, panelOpenState nextPanelOpenState, bool doClose, bool keepPreBackTo = false)
    {
        if (instance == null)
        {
            return;
        }
        instance.doClickJustOpenClose(targets, backTo, nextPanelOpenState, doClose, keepPreBackTo);
    }

    /// <summary>
    /// If a key is already present, the new click is ignored and the earlier one is kept.
    /// </summary>
    public void DoSaveNext(string key, UIPanelOpen uiPanelOpen)
    {
        if (savedNext == null)
        {
            return;
        }
        if (savedNext.ContainsKey(key))
        {
            return;
        }
        savedNext.Add(key, uiPanelOpen);
    }

    /// <summary>
    /// The entry is removed only after OnClick returns, so if that click saves another action under
    /// the same key, DoSaveNext skips it as a duplicate and the removal then discards the key.
    /// </summary>
    public void DoMoveNext(string key)
    {
        if (savedNext == null)
        {
            return;
        }
        UIPanelOpen uiPanelOpen = null;
        savedNext.TryGetValue(key, out uiPanelOpen);
        if (uiPanelOpen == null)
        {
            return;
        }
        uiPanelOpen.OnClick();
        savedNext.Remove(key);
    }

    /// <summary>
    /// State, back target and group are updated even when targets is empty, before the early
    /// return.
    /// </summary>
    private void doClickJustOpenClose(UIPanel[] targets, UIPanelOpen backTo, panelOpenState nextPanelOpenState, bool doClose, bool keepPreBackTo)
    {
        if (!initializeFlag)
        {
            initialize();
            initializeFlag = true;
        }
        currentPanelOpenState = nextPanelOpenState;
        if (!keepPreBackTo)
        {
            this.backTo = backTo;
        }
        DoCheckPanelOpenGroup();
        if (targets == null || targets.Length <= 0)
        {
            return;
        }
        // Opening: targets already in panels are skipped; the rest open through their
        // UITweenGroupList if they have one, otherwise they are activated directly, and then they
        // are tracked.
        if (!doClose)
        {
            foreach (UIPanel target in targets)
            {
                bool isActive = false;
                foreach (GameObject panel in panels)
                {
                    if (panel == target.gameObject)
                    {
                        isActive = true;
                        break;
                    }
                }
                if (!isActive)
                {
                    UITweenGroupList t = target.gameObject.GetComponent<UITweenGroupList>();
                    if (t != null)
                    {
                        t.Open();
                    }
                    else
                    {
                        NGUITools.SetActive(target.gameObject, true);
                    }
                    panels.Add(target.gameObject);
                }
            }
        }
        else
        {
            // Closing walks backwards because each removal shifts later indices; only tracked
            // panels can be closed, so a target this manager never opened is left alone.
            int size = panels.Count;
            for (int i = size - 1; i >= 0; --i)
            {
                bool isTarget = false;
                foreach (UIPanel target in targets)
                {
                    if (panels[i] == target.gameObject)
                    {
                        isTarget = true;
                        break;
                    }
                }
                if (isTarget)
                {
                    UITweenGroupList t = panels[i].GetComponent<UITweenGroupList>();
                    if (t != null)
                    {
                        t.Close();
                    }
                    else
                    {
                        NGUITools.SetActive(panels[i], false);
                    }
                    // Entries are added only when absent, so the first match Remove finds is the
                    // one at index i.
                    panels.Remove(panels[i]);
                }
            }
        }   
    }

    public static void clickOpen(GameObject clickedGameObject, UIPanel[] targets, UIPanelOpen backTo, panelOpenState nextPanelOpenState, bool keepPreBackTo)
    {
        if (instance == null)
        {
            return;
        }
        instance.doClickOpen(clickedGameObject, targets, backTo, nextPanelOpenState, keepPreBackTo);
    }

    public static void CloseAllPanel()
    {
        if (instance == null)
        {
            return;
        }
        instance.DoCloseAllPanel();
    }

    /// <summary>
    /// Order: ignore a repeat, record the click and state, refresh the group, close tracked panels
    /// that are not targets, reset catalogue markers, then open missing targets. Example: with
    /// panels {A, B} and targets {B, C}, A closes, B stays and C opens, leaving {B, C}.
    /// </summary>
    private void doClickOpen(GameObject clickedGameObject, UIPanel[] targets, UIPanelOpen backTo, panelOpenState nextPanelOpenState, bool keepPreBackTo)
    {
        if (!initializeFlag)
        {
            initialize();
            initializeFlag = true;
        }
        if (clickedGameObject == clicked && currentPanelOpenState == nextPanelOpenState)
        { // '현재 UI에 대해서 중복으로 열기를 했을경우'
            return;
        }
        clicked = clickedGameObject;
        if (!keepPreBackTo)
        {
            this.backTo = backTo;
        }
        currentPanelOpenState = nextPanelOpenState;
		DoCheckPanelOpenGroup();
        int size = panels.Count;
        for (int i = size - 1; i >= 0; --i)
        {
            bool isTarget = false;
            // Null entries in targets are skipped here and in the opening loop.
            foreach (UIPanel target in targets)
            {
                if (target == null)
                {
                    continue;
                }
                if (panels[i] == target.gameObject)
                {
                    isTarget = true;
                    break;
                }
            }
            if (!isTarget)
            {
                UITweenGroupList t = panels[i].GetComponent<UITweenGroupList>();
                if (t != null)
                {
                    t.Close();
                }
                else
                {
                    NGUITools.SetActive(panels[i], false);
                }
                panels.Remove(panels[i]);
            }
        }
        // This uses the group just computed by DoCheckPanelOpenGroup, which is only updated when
        // CheckPanelOpenGroupFlag is set.
        if (currentPanelOpenGroup == panelOpenGroup.equipment && _uiItemCatalogueViewer != null)
        {
            _uiItemCatalogueViewer.ResetMarkers();
        }
        foreach (UIPanel target in targets)
        {
            bool isActive = false;
            if (target == null)
            {
                continue;
            }
            foreach (GameObject panel in panels)
            {
                if (panel == target.gameObject)
                {
                    isActive = true;
                    break;
                }
            }
            if (!isActive)
            {
                UITweenGroupList t = target.gameObject.GetComponent<UITweenGroupList>();
                if (t != null)
                {
                    t.Open();
                }
                else
                {
                    NGUITools.SetActive(target.gameObject, true);
                }
                panels.Add(target.gameObject);
            }
        }
    }

    /// <summary>
    /// Closes every tracked panel and clears the click, back target and state to none; excluded and
    /// wakeup panels are not tracked, so they stay as they are.
    /// </summary>
    public void DoCloseAllPanel()
    {
        if (!initializeFlag)
        {
            initialize();
            initializeFlag = true;
        }
        clicked = null;
        backTo = null;
        currentPanelOpenState = panelOpenState.none;
        DoCheckPanelOpenGroup();

        int size = panels.Count;
        for (int i = size - 1; i >= 0; --i)
        {
            UITweenGroupList t = panels[i].GetComponent<UITweenGroupList>();
            if (t != null)
            {
                t.Close();
            }
            else
            {
                NGUITools.SetActive(panels[i], false);
            }
            panels.Remove(panels[i]);
        }
    }

	/// <summary>
	/// Maps the current state to its group, re-sorts inventory storage for the equipment states,
	/// highlights the group buttons that match and lets each state sprite check the new state.
	/// </summary>
	public void DoCheckPanelOpenGroup()
	{
		if (!CheckPanelOpenGroupFlag)
		{
			return;
		}
        currentPanelOpenGroup = getPanelOpenGroup(currentPanelOpenState);
        switch (currentPanelOpenState)
        {
            case panelOpenState.equipment:
            case panelOpenState.equipmentSlotSelect:
            case panelOpenState.equipmentItemMenu:
            case panelOpenState.equipmentWeaponLevelup:
            case panelOpenState.equipmentWeaponCompound:
            case panelOpenState.equipmentSelling:
                if (UIInventory.Instance != null)
                {
                    // The compound screen sorts by maxExp; the other equipment screens sort by
                    // grade.
                    InventoryItemComparer.ArrangeOption option = InventoryItemComparer.ArrangeOption.grade;
                    switch (currentPanelOpenState)
                    {
                        case panelOpenState.equipmentWeaponCompound:
                            option = InventoryItemComparer.ArrangeOption.maxExp;
                            break;
                        default:
                            option = InventoryItemComparer.ArrangeOption.grade;
                            break;
                    }
                    UIInventory.Instance.UpdateStorageUI(option);
                }
                break;
        }

		// Exactly the markers whose target group equals the current group are set to hover; all
		// the others are cleared.
		foreach (UIButtonPanelOpenGroupMarker marker in this.buttonPanelOpenGroupMarkers)
		{
			if (marker.targetPanelOpenGroup != currentPanelOpenGroup)
			{
				marker.RefreshHoverState(false);
			}
			else
			{
				marker.RefreshHoverState(true);
			}
		}

        foreach (UISpritePanelOpenStateMarker marker in this.spritePanelOpenStateMarkers)
        {
            if (marker == null)
            {
                continue;
            }
            marker.Check(currentPanelOpenState);
        }
    }

    /// <summary>
    /// States not listed, such as noticeBoard, optionCredits, attendanceBoard, the readyGame
    /// sub-states and every in-game state, map to none.
    /// </summary>
    private panelOpenGroup getPanelOpenGroup(panelOpenState state)
    {
        switch (state)
        {
            case panelOpenState.postBox:
            case panelOpenState.postContent:
                return panelOpenGroup.postBox;
            case panelOpenState.shopEquipment:
            case panelOpenState.shopCash:
            case panelOpenState.shopGold:
            case panelOpenState.shopAp:
            case panelOpenState.shopPackage:
                return panelOpenGroup.shop;
            case panelOpenState.equipment:
            case panelOpenState.equipmentSlotSelect:
            case panelOpenState.equipmentItemMenu:
            case panelOpenState.equipmentWeaponLevelup:
            case panelOpenState.equipmentWeaponCompound:
            case panelOpenState.equipmentSelling:
                return panelOpenGroup.equipment;
            case panelOpenState.quest:
                return panelOpenGroup.quest;
            case panelOpenState.option:
                return panelOpenGroup.option;
            case panelOpenState.lobby:
            case panelOpenState.reward:
            case panelOpenState.readyGame:
                return panelOpenGroup.lobby;
            default:
                return panelOpenGroup.none;
        }
    }
}
