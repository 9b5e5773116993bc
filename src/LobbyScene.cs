/*
 * Runs the lobby scene. Awake finds the optional dialog boxes, starts loading the card asset
 * bundles and sets up the lobby music. Start reads the stored sceneLobbyLoadState and picks one of
 * several entry paths: a plain lobby, a return from a game (exit_game), a reward screen (end_game)
 * or a reopened option panel. Each path refreshes the player UI through Initialize and sends its
 * packet. Later server replies come back through ShowAtLastPacket, which shows the reward panel or
 * the attendance board once. The rest handles Escape-key back navigation, inventory and equipment
 * buttons, notices, the Google Play menu, Facebook sign-in and quest progress uploads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;

public class LobbyScene : MonoBehaviour
{
    public UIPanelOpen initPanelOpenLobby;
    public UIPanelOpen panelOpenManagement;
    public UIPanelOpen panelOpenWeaponLevelup;
    public UIPanelOpen panelOpenWeaponCompound;
    public UIPanelOpen panelOpenSelling;
    public UIPanelOpen panelOpenReward;
    public UIPanelOpen panelOpenAddGold;
    public UIPanelOpen panelOpenAddCash;
    public UIPanelOpen panelOpenShopEvent;
    public UIPanelOpen panelOpenOption;
    public UICountViewer postCountViewer;
    public UICountViewer questCountViewer;
    public UIRewardItemListManager uiRewardItemListMgr;
    public GameObject gpgMenuGroup;
    public UISprite gpgIconSprite;
    public UISprite gpgAchievementIconSprite;
    public UISprite gpgLeaderBoardIconSprite;
    public UITextList noticeTextList;
    public UIButton signFacebookButton;
    public UILabel signFacebookStateLabel;

    /// <summary>
    /// Dialogs found once in Awake; any of them may be null when the scene has no such object, so
    /// each use is null-checked.
    /// </summary>
    UIOption _uiOption;
    UIShopRandomEquipResult _uiShopRandomEquipResult;
    UIUserLevelUpBox _uiUserLevelUpBox;
    UIAchievementCompleteBox _uiAchievementCompleteBox;
    UIReceiveItemBox _uiReceiveItemBox;
    UIAttendanceBoardListBox _uiAttendanceBoardListBox;
    UISignFacebookBox _uiSignFacebookBox;
    UIItemCatalogueViewer _uiItemCatalogueViewer;

    /// <summary>
    /// Set by OnOpenWeaponLevelupButtonClick and read right after by
    /// OnOpenWeaponLevelupWithOneButtonClick, so the follow-up step runs only if the panel really
    /// opened.
    /// </summary>
    bool _canOpenWeaponLevelup = false;
    bool _canOpenWeaponCompound = false;

    /// <summary>
    /// Visibility of the Google Play sub-menu; it starts hidden and OnGooglePlayButtonClick toggles
    /// it.
    /// </summary>
    bool _showGpgMenuGroup = false;

    /// <summary>
    /// Notices wait here until UpdateNoticeBoard pops them, so the most recently added notice is
    /// shown first.
    /// </summary>
    Stack<string> noticeStack = new Stack<string>();
    /// <summary>
    /// How the lobby was entered, stored under sceneLobbyLoadState; Start and ShowAtLastPacket
    /// branch on it.
    /// </summary>
    public enum LoadState
    {
        lobby,
        reward,
        exitGame,
        option,
        exitFreePlay,
        COUNT
    }

    /// <summary>
    /// Latches after the first ShowAtLastPacket call, so the reward panel or attendance board opens
    /// only once per scene load.
    /// </summary>
    bool _showAtLastPacketFlag = false;

    void Awake()
    {
        CartonUnityHelper.ResetMasterAudioCheck();

        _uiOption = FindObjectOfType<UIOption>();
        if (_uiOption != null)
            _uiOption.Initialize();
        
        _uiShopRandomEquipResult = FindObjectOfType<UIShopRandomEquipResult>();
        _uiUserLevelUpBox = FindObjectOfType<UIUserLevelUpBox>();
        _uiAchievementCompleteBox = FindObjectOfType<UIAchievementCompleteBox>();
        _uiReceiveItemBox = FindObjectOfType<UIReceiveItemBox>();
        _uiAttendanceBoardListBox = FindObjectOfType<UIAttendanceBoardListBox>();
        _uiSignFacebookBox = FindObjectOfType<UISignFacebookBox>();
        _uiItemCatalogueViewer = FindObjectOfType<UIItemCatalogueViewer>();
        
        NGUITools.SetActive(gpgMenuGroup, _showGpgMenuGroup);
        updateUIGpgIcon();

        // The loader runs as a coroutine, so Awake and Start finish before the bundles are cached.
        StartCoroutine("LobbyAssetBundleLoad");

        BgmFileNames[] tracks = null;
        tracks = new BgmFileNames[] { BgmFileNames.bgm_lobby };
        CartonUnityHelper.MasterAudioCreatePlayList(BgmPlayListNames.lobbyBGM, tracks);
        LobbyScene.LoadState loadState = PlayerStatusManager.Instance.getValue<LobbyScene.LoadState>(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState);
        // When the lobby is re-entered to show the option panel, the lobby track is not restarted.
        if (loadState != LobbyScene.LoadState.option)
            CartonUnityHelper.PlayBgm(BgmPlayListNames.lobbyBGM, 0, false);

        if (signFacebookButton != null)
            signFacebookButton.onClick.Add(new EventDelegate(this, "SignFacebookButtonClick"));

        AdvertisementManager ad = FindObjectOfType<AdvertisementManager>();
        if (ad != null)
            ad.UpdateButtonEnable(false);
    }

    /// <summary>
    /// Caches the "Card" and "CardUpdate" bundles one at a time, waiting for each cache coroutine
    /// to finish. Only then does it load all their assets and clear the used-bundle dictionary.
    /// Names with no bundle ref are skipped while caching but still passed to assetAllLoad.
    /// </summary>
    IEnumerator LobbyAssetBundleLoad()
    {
        string[] bundleNames = { "Card", "CardUpdate" };

        foreach (string bundleName in bundleNames)
        {
            AssetBundleRef bundleRef = AssetBundleManager.getAssetBundleRef(bundleName);
            if (bundleRef != null)
            {
                yield return StartCoroutine(AssetBundleManager.CacheAssetBundle(bundleRef));
            }
        }

        foreach (string bundleName in bundleNames)
        {
            ManagedAssetManager.assetAllLoad(bundleName);
        }

        AssetBundleManager.ClearUsedAssetBundleDic();
    }

    // Use this for initialization
	void Start ()
    {
        // Each case picks the entry path. Only the default case runs the first-time setup (in-app
        // init, app registration, Facebook init) and the local notice check.
        LobbyScene.LoadState loadState = PlayerStatusManager.Instance.getValue<LobbyScene.LoadState>(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState);

        bool isClearSavedGameData = true;

        switch (loadState)
        {
            case LoadState.exitGame:
                {
                    StartOpenLobbyByExitGame();
                }
                break;

            case LoadState.reward:
                {
                    // The reward path keeps the saved in-game data, because sendDataEndGame still
                    // reads it. OnRewardPointOkButtonClick clears it after the reward is
                    // dismissed.
                    isClearSavedGameData = false;

                    StartOpenReward();
                }
                break;

            case LoadState.option:
                {
                    StartOpenLobby(false, panelOpenOption);
                }
                break;

            case LoadState.exitFreePlay:
                {
                    StartOpenLobby(false, null);
                }
                break;

            default:
                {
                    StartOpenLobby();
                    showLocalNotice();
                }
                break;
        }

        if (isClearSavedGameData == true)
            PlayerStatusManager.Instance.ResetSavedInGameData();
    }

    /// <summary>
    /// Entry path after a finished stage. All panels are closed rather than opening the lobby
    /// panel, and the end_game packet is sent. The reward panel is opened later by
    /// ShowAtLastPacket.
    /// </summary>
    void StartOpenReward()
    {
        Initialize();

        UIPanelOpenManager.CloseAllPanel();

        sendDataEndGame();
    }

    /// <summary>
    /// firstFlag true does the one-time platform setup. targetPanelOpen chooses which panel opens,
    /// with null meaning the default lobby panel. Every call ends by sending load_event.
    /// </summary>
    void StartOpenLobby(bool firstFlag = true, UIPanelOpen targetPanelOpen = null)
    {
        panelOpen(true, targetPanelOpen);

        if (firstFlag == true)
        {
            EclipseLibManager.Instance.InAppInit(PlayerBaseInformationManager.Instance.USER_ID, false);

            // Any exception from registerApp is discarded, so InitFb and the load_event send still
            // run.
            try
            {
                EclipseLibManager.Instance.registerApp();
            }
            catch (System.Exception)
            {
            }

            InitFb();
        }

        SendDataLoadEvent();
    }

    /// <summary>
    /// Opens targetPanelOpen if given, otherwise initPanelOpenLobby, then lets UIPanelOpenManager
    /// recheck its panel groups. OnRewardPointOkButtonClick passes initialize false because the
    /// reward path already ran Initialize.
    /// </summary>
    void panelOpen(bool initialize = true, UIPanelOpen targetPanelOpen = null)
    {
        if (initialize == true)
            Initialize();

        if (targetPanelOpen != null)
        {
            // The character status is refreshed before a specific panel (such as options) opens,
            // because Initialize may have changed the selected character.
            UIPlayerStatus.Instance.UpdateCharacterStatus();

            targetPanelOpen.OnClick();
        }
        else if (initPanelOpenLobby != null)
            initPanelOpenLobby.OnClick();

        UIPanelOpenManager.CheckPanelOpenGroup();
    }

    void StartOpenLobbyByExitGame()
    {
        panelOpen();

        sendDataExitGame();
    }

    /// <summary>
    /// Refreshes the nickname, the currency, AP and exp counters, and the post and quest badges. It
    /// also clears cached ranking lists and settles which character the lobby shows. Must run
    /// before the character list and inventory refresh at its end, which depend on the character
    /// ids set here.
    /// </summary>
    void Initialize()
    {
        string userNickname = PlayerBaseInformationManager.Instance.USER_NAME;
        UIPlayerMoneyAp.SetPlayerNickName(userNickname);
        UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.cash);
        UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.gold);
        UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.ap);
        UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.exp);

        if (postCountViewer != null)
        {
            postCountViewer.UpdateCountUI(CartonUnityHelper.GetValidPostCount());
        }

        if (questCountViewer != null)
        {
            questCountViewer.UpdateCountUI(CartonUnityHelper.HasRewardReadyQuest(), string.Empty);
        }

        if (RankingInfoMgr.Instance.m_listsRankingInfo != null)
        {
            RankingInfoMgr.Instance.m_listsRankingInfo.Clear();
        }

        // Owned characters are flagged as bought, but only ids that already have a key. Ids
        // missing from lobbyCharacterBuyStates are not added.
        foreach (PlayerCharacter pc in PlayerBaseInformationManager.Instance.playerCharacList)
        {
            if (PlayerStatusManager.Instance.lobbyCharacterBuyStates.ContainsKey(pc.index) == true)
                PlayerStatusManager.Instance.lobbyCharacterBuyStates[pc.index] = true;
        }

        int characterId = 1;

        // On the first lobby setup the last played characterId becomes the lobby selection. Later
        // entries keep whatever was selected in the lobby.
        if (PlayerStatusManager.Instance.IsFirstLobbyCharSetting == true)
        {
            PlayerStatusManager.Instance.IsFirstLobbyCharSetting = false;
            characterId = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.characterId);
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.lobbySelectedCharId, characterId);
        }
        else
        {
            characterId = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.lobbySelectedCharId);
        }

        // An id missing from the buy-state table falls back to character 1. Id 1 must be a key
        // there, since the indexer below is read without a check.
        if (PlayerStatusManager.Instance.lobbyCharacterBuyStates.ContainsKey(characterId) == false)
        {
            characterId = 1;
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.lobbySelectedCharId, characterId);
        }

        // An owned character becomes the play character. An unowned one is stored as
        // freePlayCharId instead, leaving characterId unchanged. Example: selected id 3 with
        // buyStates[3] false sets freePlayCharId to 3.
        if (PlayerStatusManager.Instance.lobbyCharacterBuyStates[characterId] == true)
        {
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.characterId, characterId);
        }
        else
        {
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.freePlayCharId, characterId);
        }

        UICharacterListManager.Instance.Initialize();
        UIInventory.Instance.Refresh(true);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) == true)
        {
            // The || chain stops at the first call returning true, so one Escape press is handled
            // by at most one box. While loading is shown the press does nothing. The lobby-level
            // fallback below runs only when no box returns true.
            if (UILoading.IsShow() == true ||
                UIMessageBox.CheckAndHide() == true || 
                UIMessageBoxIconAmount.CheckAndHide() == true ||
                UIMessageBoxImage.CheckAndHide() == true ||
                (_uiUserLevelUpBox != null && _uiUserLevelUpBox.CheckAndHide() == true) ||
				(_uiAchievementCompleteBox != null && _uiAchievementCompleteBox.CheckAndHide() == true) ||
				(_uiShopRandomEquipResult != null && _uiShopRandomEquipResult.CheckAndHide() == true) ||
				(_uiReceiveItemBox != null && _uiReceiveItemBox.CheckAndHide() == true) ||
                (_uiAttendanceBoardListBox != null && _uiAttendanceBoardListBox.CheckAndHide() == true)  ||
                (_uiSignFacebookBox != null && _uiSignFacebookBox.CheckAndHide() == true)  ||
                (UIInventoryItemMenu.Instance != null && UIInventoryItemMenu.Instance.CheckAndHide() == true)  ||
                (_uiItemCatalogueViewer != null && _uiItemCatalogueViewer.CheckAndHide() == true))
            {
            }
            else
            {
                UIPanelOpenManager.panelOpenState state = UIPanelOpenManager.getPanelOpenState();
                switch (state)
                {
                    // At the top lobby panel, Escape asks to quit. At the reward panel it acts as
                    // the reward OK button. Elsewhere it steps back one panel.
                    case UIPanelOpenManager.panelOpenState.lobby:
                        {
                            UIMessageBox.showOkCanel(Localization.Get(LocalizationTag.UI_MESSAGE_GAMEQUIT),
                                                     Localization.Get(LocalizationTag.UI_MENU_OK),
                                                     Localization.Get(LocalizationTag.UI_MENU_CANCEL),
                                                     gameQuit);
                        } break;

                    case UIPanelOpenManager.panelOpenState.reward:
                        {
                            OnRewardPointOkButtonClick();
                        } break;

                    default:
                        {
                            UIPanelOpenManager.moveBack();
                        } break;

                }
            }
        }
    }

    void gameQuit()
    {
        Application.Quit();
    }

    public void ShowReward()
    {
        if (panelOpenReward == null)
            return;

        panelOpenReward.OnClick();

        if (uiRewardItemListMgr == null)
            return;

        uiRewardItemListMgr.Refresh();

        UIPlayerRewardPoint uiPlayerRewardPoint = FindObjectOfType<UIPlayerRewardPoint>();

        if (uiPlayerRewardPoint != null)
            uiPlayerRewardPoint.Show();
    }

    /// <summary>
    /// Saves only when the app is paused, not when it resumes.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if (isPaused == true)
        {
            if (_uiOption != null)
                _uiOption.KeepData();

            PlayerStatusManager.Instance.SaveData();
        }
    }

    void OnApplicationQuit()
    {
        if (_uiOption != null)
            _uiOption.KeepData();

        PlayerStatusManager.Instance.SaveData();
    }

    public void OnEquipButtonClick()
    {
        InventoryGameItem item = UIInventory.Instance.GetStorageSelectedItem();

        if (item == null)
            return;

        UIEquipSlotSelect.Instance.SetEquipSlotSelectEnable(true, item.currentType);
    }

    /// <summary>
    /// An open equipment item menu is hidden first, because auto-equip can change the item it
    /// refers to. The status is then recomputed for the new gear.
    /// </summary>
    public void OnEquipAutoSettingButtonClick()
    {
        if (UIPanelOpenManager.getPanelOpenState() == UIPanelOpenManager.panelOpenState.equipmentItemMenu)
        {
            UIInventoryItemMenu.Instance.Hide();
        }

        UIInventory.Instance.EquipItemAutoSetting();

        UIPlayerStatus.Instance.UpdateCharacterStatus();
    }

    public void OnUnequipButtonClick()
    {
        UIInventory.Instance.UnequipItem();

        UIInventoryItemMenu.Instance.Hide();

        UIPlayerStatus.Instance.UpdateCharacterStatus();
    }

    public void OnEquipClearButtonClick()
    {
        if (UIPanelOpenManager.getPanelOpenState() == UIPanelOpenManager.panelOpenState.equipmentItemMenu)
        {
            UIInventoryItemMenu.Instance.Hide();
        }

        UIInventory.Instance.UnequipItemAll(true);

        UIPlayerStatus.Instance.UpdateCharacterStatus();
    }

    /// <summary>
    /// Refuses once the storage already has COUNT_INVENSLOT_MAX slots. Otherwise it asks to confirm
    /// buying COUNT_ADDINVENSLOT slots at PRICE_CASH_ADDINVENSLOT cash.
    /// </summary>
    public void onAddStorageSlotButtonClick()
    {
        if (UIInventory.Instance == null)
            return;

        if (UIInventory.Instance.storage.maxItemCount >= Constants.COUNT_INVENSLOT_MAX)
        {
            UIMessageBox.showOk(Localization.Get(LocalizationTag.SERVER_MESSAGE_20028),
                                Localization.Get(LocalizationTag.UI_MENU_OK));
            
            return;
        }

        string messageFormat = Localization.Get(LocalizationTag.SERVER_MESSAGE_20003);
        string message = string.Format(messageFormat, Constants.COUNT_ADDINVENSLOT);

        UIMessageBoxIconAmount.showOkCanel(
            message,
            Localization.Get(LocalizationTag.UI_MENU_EXPAND),
            Localization.Get(LocalizationTag.UI_MENU_CANCEL), 
            () =>
            {
                // Cash is checked when the confirm button is pressed, not when the dialog opens.
                // Too little cash opens the add-cash box instead of sending.
                if (PlayerBaseInformationManager.Instance.cash < Constants.PRICE_CASH_ADDINVENSLOT)
                {
                    UIMessageBox.showAddCash();
                    return;
                }

                // With an inventory, the purchase goes through CheckSaveEquipAndSendData.
                // Otherwise purchase_inventory is sent directly.
                if (UIInventory.Instance != null)
                {
                    UIInventory.Instance.CheckSaveEquipAndSendData(NetworkModule.PacketInfo.purchase_inventory, null);
                }
                else
                {
					StartCoroutine(NetworkModule.NetworkManager.Instance.sendData(NetworkModule.PacketInfo.purchase_inventory, null, true));
                }

            }, null, PriceType.cash, Constants.PRICE_CASH_ADDINVENSLOT);
    }

    public void OnBackButtonClick()
    {
        UIPanelOpenManager.moveBack();
    }

    /// <summary>
    /// Closes the reward point view and reopens the lobby panel without running Initialize again.
    /// Only now is the saved in-game data cleared, which the reward path in Start kept.
    /// </summary>
    public void OnRewardPointOkButtonClick()
    {
        UIPlayerRewardPoint uiPlayerRewardPoint = FindObjectOfType<UIPlayerRewardPoint>();
        if (uiPlayerRewardPoint != null)
            uiPlayerRewardPoint.Hide();

        panelOpen(false);
        PlayerStatusManager.Instance.ResetSavedInGameData();
    }

    public void OnOpenManagementButtonClick()
    {
        if (panelOpenManagement == null)
            return;

        panelOpenManagement.OnClick();
    }

    public void OnOpenWeaponLevelupButtonClick()
    {
        // The flag is cleared first, so a stale true from an earlier click cannot let the
        // follow-up step run.
        _canOpenWeaponLevelup = false;

        if (panelOpenWeaponLevelup == null)
        {
            _canOpenWeaponLevelup = false;
            return;
        }

        panelOpenWeaponLevelup.OnClick();

        _canOpenWeaponLevelup = true;
    }

    /// <summary>
    /// Opens the level-up panel and then preloads the item selected in the item menu. It looks in
    /// the inventory first and falls back to equipped items. A uid of zero or less, or an item not
    /// found, leaves the panel empty.
    /// </summary>
    public void OnOpenWeaponLevelupWithOneButtonClick()
    {
        OnOpenWeaponLevelupButtonClick();

        if (_canOpenWeaponLevelup == false)
            return;

        int uid = UIInventoryItemMenu.Instance.selectedItemUid;

        if (uid <= 0)
            return;

        InventoryGameItem item = UIInventory.Instance.GetInventoryItemByUid(uid);

        if (item == null)
            item = UIInventory.Instance.GetEquipmentItemByUid(uid);

        if (item == null || UIInventoryWeaponLevelup.Instance == null)
            return;

        UIInventoryWeaponLevelup.Instance.UpdateItemIcon(item, true);
    }

    public void OnOpenWeaponCompoundButtonClick()
    {
        if (panelOpenWeaponCompound == null)
        {
            _canOpenWeaponCompound = false;
            return;
        }

        panelOpenWeaponCompound.OnClick();

        _canOpenWeaponCompound = true;
    }

    /// <summary>
    /// Same flow as the level-up variant, but only inventory items are searched, so an equipped
    /// item is not preloaded into the compound panel.
    /// </summary>
    public void OnOpenWeaponCompoundWithOneButtonClick()
    {
        OnOpenWeaponCompoundButtonClick();
        if (_canOpenWeaponCompound == false)
            return;

        int uid = UIInventoryItemMenu.Instance.selectedItemUid;

        if (uid <= 0)
            return;

        InventoryGameItem item = UIInventory.Instance.GetInventoryItemByUid(uid);

        if (item == null || UIInventoryWeaponCompound.Instance == null)
            return;

        UIInventoryWeaponCompound.Instance.UpdateItemIcon(item);
    }

    public void OnOpenSellingButtonClick()
    {
        if (panelOpenSelling == null)
            return;

        panelOpenSelling.OnClick();
    }

    public void OnGooglePlayButtonClick()
    {
        // A sign-in is attempted first. The menu toggles only if sign-in state is true afterwards;
        // otherwise it is forced hidden.
        CartonGpgHelper.SignIn(false);
        if (CartonGpgHelper.GetSignInState() == true)
        {
            _showGpgMenuGroup = !_showGpgMenuGroup;
            NGUITools.SetActive(gpgMenuGroup, _showGpgMenuGroup);
        }
        else
        {
            _showGpgMenuGroup = false;
            NGUITools.SetActive(gpgMenuGroup, _showGpgMenuGroup);
        }
    }

    public void OnGpgAchievementsButtonClick()
    {
        CartonGpgHelper.ShowAchievementsUI();
    }

    public void OnGpgLeaderBoardButtonClick()
    {
        CartonGpgHelper.ShowLeaderboardUI();
    }

    public void OnShowAttendanceBoardLstBoxButtonClick()
    {
        if (_uiAttendanceBoardListBox == null)
            return;

        _uiAttendanceBoardListBox.Show(false);
    }

    public void SendDataLoadEvent()
    {
        StartCoroutine(NetworkModule.NetworkManager.Instance.sendData(NetworkModule.PacketInfo.load_event, null, true));
    }

    /// <summary>
    /// Builds the end_game packet. stage_data is [score, gold, stage clear state] and stage_string
    /// is the current stage key. Bonus multipliers from purchased lobby items are added on top of
    /// the base score and gold.
    /// </summary>
    void sendDataEndGame()
    {
        Dictionary<string, object> custom_data = new Dictionary<string, object>();

        if (custom_data == null)
            return;

        StageLevelInfo levelInfo = SceneManager.getStageLevelInfo();

        PlayerStatusManager.Instance.CheckRewardScore();

        object[] stageData = new object[3];

        #region Temp For Old Server Data Adjust
        int gameScore = 0;
        int tempScoreForLog = 0;

        // Score exists only for normal stages; any other stage type reports 0 plus the random
        // fraction. The base score is the float entry for the stage difficulty, floored. An array
        // that is missing or too short gives 0.
        if (levelInfo._type == StageType.normal)
        {
            float[] score = PlayerStatusManager.Instance.getValue<object>(PlayerStatusManager.PlayerStatus.gameScore) as float[];

            if (score != null && (int)levelInfo._difficulty < score.Length)
                tempScoreForLog = Mathf.FloorToInt(score[(int)levelInfo._difficulty]);

            gameScore += tempScoreForLog;

            // Only the part of the weight above 1 is added on top of the base. Example: base 1000
            // with a weight of 1.2 adds floor(1000 × 0.2) = 200, giving 1200 before the combo and
            // chain-kill scores.
            if (LobbyItemManager.checkPurchaedLobbyRandomItem(LobbyRandomItemType.ScoreBonus) == true)
                gameScore += Mathf.FloorToInt(tempScoreForLog * (Constants.WEIGHT_LOBBYITEM_RANDOM_SCOREBONUS - 1.0f));

            gameScore += ScoreManager.GetMaxComboScore();
            gameScore += ScoreManager.GetChainKillScore();
        }

        int goldValue = 0;
        int tempGoldForLog = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameGold);
        goldValue += tempGoldForLog;
        if (LobbyItemManager.checkPurchaedLobbyRandomItem(LobbyRandomItemType.GoldBonus) == true)
            goldValue += Mathf.FloorToInt(tempGoldForLog * (Constants.WEIGHT_LOBBYITEM_RANDOM_GOLDBONUS - 1.0f));
        #endregion
        
        // Unity's integer Random.Range excludes its upper bound, so the fraction added is 0.01 to
        // 0.98. Example: score 1200 with 37 drawn is sent as 1200.37. Gold gets its own separate
        // draw.
        int tempValue = Random.Range(1, 99);
        double collectedScore = gameScore + tempValue / 100d;

        tempValue = Random.Range(1, 99);
        double collectedGold = goldValue + tempValue / 100d;

        stageData[0] = collectedScore;
        stageData[1] = collectedGold;
        stageData[2] = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameStageClearState);

        custom_data.Add("stage_data", stageData);
        custom_data.Add("stage_string", PlayerBaseInformationManager.Instance.currentStageInfo.stageKey);
        
		StartCoroutine(NetworkModule.NetworkManager.Instance.sendData(NetworkModule.PacketInfo.end_game, custom_data, true));
    }

    void sendDataExitGame()
    {
        StartCoroutine(NetworkModule.NetworkManager.Instance.sendData(NetworkModule.PacketInfo.exit_game, null, true));
    }

    /// <summary>
    /// Drains the quest update queue into a flat list of (quest id, added amount) pairs and sends
    /// them as update_quest. Keys with no progress entry, or with nothing added, are dropped.
    /// </summary>
    void sendDataUpdateQuestAction()
    {
        if (Recorder.In.SendDataUpdateQuestQueue.Count <= 0)
            return;

        List<int> valueList = new List<int>();

        int questKey = 0;
        ProgressQuest progressQuest = null;
        bool questExist = false;

        while (Recorder.In.SendDataUpdateQuestQueue.Count > 0)
        {
            questKey = Recorder.In.SendDataUpdateQuestQueue.Dequeue();
            questExist = Recorder.In.ProgressQuestList.TryGetValue(questKey, out progressQuest);

            if (questExist == false)
                continue;

            if (progressQuest.added == 0)
                continue;

            valueList.Add(progressQuest.id);

            // The amount sent is capped so value plus added never exceeds questMaxValue. Example:
            // value 8, max 10, added 5 sends 2.
            if (progressQuest.added + progressQuest.value > progressQuest.questMaxValue)
                progressQuest.added = progressQuest.questMaxValue - progressQuest.value;

            valueList.Add(progressQuest.added);

            // added is zeroed once queued, so the same progress is not sent twice.
            progressQuest.added = 0;
        }

        // Sends nothing when no pair was collected. count is the number of pairs, so 3 quests give
        // count 3 and a six-element value list.
        if (valueList.Count < 2 || valueList.Count % 2 != 0)
            return;

        Dictionary<string, object> custom_data = new Dictionary<string, object>();

        int count = valueList.Count / 2;

        custom_data.Add("count", count);
        custom_data.Add("value", valueList);

		StartCoroutine(NetworkModule.NetworkManager.Instance.sendData(NetworkModule.PacketInfo.update_quest, custom_data, true));
    }

    /// <summary>
    /// Subscribing while enabled and unsubscribing on disable keeps the recorder from calling into
    /// this lobby after it is disabled or destroyed.
    /// </summary>
    void OnEnable()
    {
        Recorder.In.SendDataUpdateQuestAction += sendDataUpdateQuestAction;
    }

    void OnDisable()
    {
        Recorder.In.SendDataUpdateQuestAction -= sendDataUpdateQuestAction;
    }

    public void AddNotice(string content)
    {
        if (noticeStack == null)
            return;

        // A literal backslash-n in the text becomes a real line break.
        noticeStack.Push(content.Replace("\\n", "\n"));
    }

    public void UpdateNoticeBoard()
    {
        if (noticeTextList == null || noticeStack == null)
            return;

        // Moves every pending notice into the text list, newest first. A blank line, a dashed rule
        // and another blank line go between notices, but not after the last one.
        while(noticeStack.Count > 0)
        {
            noticeTextList.Add(noticeStack.Pop());
            
            if(noticeStack.Count > 0)
            {
                noticeTextList.Add(string.Empty);
                noticeTextList.Add("     ----------------------------------------------------     ");
                noticeTextList.Add(string.Empty);
            }
        }
    }

    /// <summary>
    /// The post count badge is refreshed on every call. The rest runs only on the first call: the
    /// reward panel in reward state, otherwise the attendance board.
    /// </summary>
    public void ShowAtLastPacket()
    {
        if (postCountViewer != null)
        {
            postCountViewer.UpdateCountUI(CartonUnityHelper.GetValidPostCount());
        }

        if (_showAtLastPacketFlag == true)
            return;

        _showAtLastPacketFlag = true;

        LobbyScene.LoadState loadState = PlayerStatusManager.Instance.getValue<LobbyScene.LoadState>(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState);

        switch (loadState)
        {
            case LoadState.reward:
                {
                    ShowReward();
                }
                break;

            default:
                {
                    UIAttendanceBoardListBox uiAttendanceBoardListBox = FindObjectOfType<UIAttendanceBoardListBox>();

                    if (uiAttendanceBoardListBox != null)
                    {
                        int lastDay = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.attendanceDay);

                        // The board opens only when its day differs from the stored attendanceDay.
                        // The new day is stored first, so later scene loads on the same day do not
                        // show it again.
                        if (uiAttendanceBoardListBox.day != lastDay)
                        {
                            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.attendanceDay, uiAttendanceBoardListBox.day);
                            uiAttendanceBoardListBox.Show(true);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Shows the local notice image when the last login is at least six hours after the last time
    /// it was shown. Days &gt; 0 covers gaps of a day or more, since Hours only holds 0 to 23.
    /// Example: a gap of 5 h 59 m shows nothing, while 1 d 2 h shows it. A login time earlier than
    /// the last show time never shows it.
    /// </summary>
    void showLocalNotice()
    {
        System.DateTime lastLoginTime = PlayerStatusManager.Instance.getValue<System.DateTime>(PlayerStatusManager.PlayerStatus.lastLoginTime);

        System.DateTime lastShowTime = PlayerStatusManager.Instance.getValue<System.DateTime>(PlayerStatusManager.PlayerStatus.lastLocalNoticeTime);

        System.TimeSpan diff = lastLoginTime.Subtract(lastShowTime);

        if (diff.Days > 0 || diff.Hours >= 6)
        {
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.lastLocalNoticeTime, lastLoginTime);

            // The image is picked by the stored "Language" preference and falls back to the
            // English image when none exists. The Shop button opens the shop event panel.
            Texture2D tex = Resources.Load(string.Format("Textures/UIs/img_local_notice_{0}", PlayerPrefs.GetString("Language", "none"))) as Texture2D;
            if(tex == null)
            {
                tex = Resources.Load(string.Format("Textures/UIs/img_local_notice_{0}", ApplyLocalization.English.ToString())) as Texture2D;
            }
            
            UIMessageBoxImage.showOkCanel(tex, Localization.Get(LocalizationTag.UI_MENU_SHOP), Localization.Get(LocalizationTag.UI_MENU_CANCEL), OpenShopEventPanel);
        }
    }

    void OpenShopEventPanel()
    {
        if (panelOpenShopEvent == null)
            return;

        panelOpenShopEvent.OnClick();
    }

    void updateUIGpgIcon()
    {
        ImageTag imageTag = ImageTag.img_gpg_icon;
        ImageTag achievementTag = ImageTag.img_gpg_achievementsIcon;
        ImageTag leaderBoardTag = ImageTag.img_gpg_leaderBoardIcon;

        CartonUnityHelper.ChangeIconImage(imageTag, gpgIconSprite);
        CartonUnityHelper.ChangeIconImage(achievementTag, gpgAchievementIconSprite);
        CartonUnityHelper.ChangeIconImage(leaderBoardTag, gpgLeaderBoardIconSprite);
    }
    #region facebook
    /// <summary>
    /// Initializes the Facebook SDK only once. onInitComplete then sets the sign-in label from the
    /// current login state.
    /// </summary>
    void InitFb()
    {
        if (!FB.IsInitialized)
            FB.Init(onInitComplete, onHideUnity, null);
    }
    private void onInitComplete()
    {
        SetSignFacebookStateLabel(FB.IsLoggedIn);
    }
    private void onHideUnity(bool isGameShown)
    {
        
    }

    /// <summary>
    /// The label names the action the button will take: sign out while logged in, sign in
    /// otherwise.
    /// </summary>
    public void SetSignFacebookStateLabel(bool loggedIn)
    {
        if (signFacebookStateLabel == null)
            return;

        if (loggedIn == true)
            signFacebookStateLabel.text = "Sign out with Facebook";
        else
            signFacebookStateLabel.text = "Sign in with Facebook";
    }

    /// <summary>
    /// Does nothing until the SDK is initialized. A logged-in user is logged out at once; otherwise
    /// a login is requested and LoginCallback handles the result.
    /// </summary>
    public void SignFacebookButtonClick()
    {
        if (FB.IsInitialized == true)
        {
            if (FB.IsLoggedIn == true)
            {
                FB.Logout();
                SetSignFacebookStateLabel(false);
            }
            else
            {
                FB.Login("email, public_profile, user_friends", LoginCallback);
            }
        }
    }

    public void LoginCallback(FBResult result)
    {
        // The label shows the signed-in state only when the user is logged in and has a non-empty
        // user id.
        SetSignFacebookStateLabel(FB.IsLoggedIn && !string.IsNullOrEmpty(FB.UserId));

        // On a successful login, the Facebook user id and access token are sent as save_account.
        if (FB.IsLoggedIn == true)
        {
            Dictionary<string, object> custom_data = new Dictionary<string, object>();

            custom_data.Add("id", FB.UserId);
            custom_data.Add("token", FB.AccessToken);

            StartCoroutine(NetworkModule.NetworkManager.Instance.sendData(NetworkModule.PacketInfo.save_account, custom_data, true));
        }
    }
    #endregion
}
