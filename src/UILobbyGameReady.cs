/*
 * Runs the lobby's game-ready flow. Stage-type buttons record the kind of stage and open a shared
 * ready panel, and that panel's start buttons call startGameProc with a difficulty. The chosen
 * type, difficulty, level and title sit in private fields that the setters and click handlers fill
 * first. startGameProc checks three things in order: the special-dungeon open window, then action
 * points, then free inventory slots. sendDataStartGame stores the stage info and sends the start
 * packet only when all three pass, or when the player confirms despite low inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetworkModule;

public class UILobbyGameReady : MonoBehaviour
{
    public UIButton stageTypeScenarioModeButton;
    public UIButton stageTypeSpecialDungeonButton;
    public UIButton stageTypeFreePlayButton;

    public UILobbyGameStartButton[] uiLobbyGameStartButtons;

    public UILabel readyGameTitleLabel;

    public UIPanelOpen panelOpenGameReady;
    public UIPanelOpen panelOpenGameReadyStageType;
    public UIPanelOpen panelOpenGameSpecialDungeon;
    public UIPanelOpen panelOpenAddAp;

    /// <summary>
    /// These fields are the selection state shared by every handler here. They start as none, 0 and
    /// empty, and the start methods read whatever was last stored.
    /// </summary>
    private StageType _stageType = StageType.none;
    private StageDifficulty _stageDiff = StageDifficulty.none;
    private int _stageLevel = 0;
    private string _gameReadyTitle = string.Empty;

    void Awake()
    {
        // Each handler is bound by its method name as a string, so renaming a handler method also
        // means changing the string here. Null buttons are skipped.
        if(stageTypeScenarioModeButton != null)
        {
            stageTypeScenarioModeButton.onClick.Add(new EventDelegate(this, "StageTypeScenarioModeButtonClick"));
        }

        if(stageTypeSpecialDungeonButton != null)
        {
            stageTypeSpecialDungeonButton.onClick.Add(new EventDelegate(this, "StageTypeSpecialDungeonButtonClick"));
        }

        if(stageTypeFreePlayButton != null)
        {
            stageTypeFreePlayButton.onClick.Add(new EventDelegate(this, "StageTypeFreePlayButtonClick"));
        }
    }

    public void SetStageDiff(StageDifficulty diff)
    {
        _stageDiff = diff;
    }
    public void SetStageLevel(int level)
    {
        _stageLevel = level;
    }
    public void SetGameReadyTitle(string title)
    {
        _gameReadyTitle = title;
    }

    public void StageTypeScenarioModeButtonClick()
    {
        _stageType = StageType.normal;
        // Scenario and free play always start at level 0, so a level set for a special dungeon is
        // not carried into them.
        _stageLevel = 0;
        openGameReadyPanel(panelOpenGameReadyStageType);
    }

    // an unowned character (freePlayCharId) plays the scenario stages, with no reward
    public void StageTypeFreePlayButtonClick()
    {
        _stageType = StageType.freePlay;
        _stageLevel = 0;
        openGameReadyPanel(panelOpenGameReadyStageType);
    }

    public void StageTypeSpecialDungeonButtonClick()
    {
        // The level is kept as SetStageLevel stored it, and the ready panel is opened later by
        // SpecialDungeonButtonClick.
        _stageType = StageType.special;
        // panelOpenGameSpecialDungeon necessarily be a linked PanelOpen.
        if (panelOpenGameSpecialDungeon != null)
        {
            panelOpenGameSpecialDungeon.OnClick();
        }
    }

    public void SpecialDungeonButtonClick()
    {
        // With the dungeon panel as the back target, leaving the ready panel returns to the
        // dungeon panel.
        openGameReadyPanel(panelOpenGameSpecialDungeon);
    }

    public void startGameProc(StageDifficulty diff)
    {
        _stageDiff = diff;

        if(_stageType == StageType.special)
        {
            // Each entry's openTime and closeTime are compared with the current UTC time shifted
            // forward nine hours.
            double currentTime = CartonUnityHelper.ConvertToUnixTimeStampKorea(System.DateTime.UtcNow.AddHours(9));
            // An entry counts only if its level matches and the time lies inside its inclusive
            // window. For example, openTime 100, closeTime 200 and a current time of 200 still
            // passes.
            int index = PlayerBaseInformationManager.Instance.specialDungeonInfoList.FindIndex(x => x != null && x.stageLevel == _stageLevel && currentTime >= x.openTime && currentTime <= x.closeTime);

            if(index < 0)
            {
                UIMessageBox.showOk(Localization.Get(LocalizationTag.UI_MESSAGE_CANNOTENTER), Localization.Get(LocalizationTag.UI_MENU_OK), () =>
                {
                    UIPanelOpenManager.moveBack();
                });
                return;
            }
        }

        // Scenario and free play cost 1 AP. A special dungeon costs the table entry at the
        // difficulty's integer value.
        int needAp = 1;
        if (_stageType == StageType.special)
        {
            needAp = Constants.COUNT_AP_STAGE_SPECIAL[(int)_stageDiff];
        }
        if (PlayerBaseInformationManager.Instance.AP < needAp)
        {
            // This callback opens the add-AP panel when one is linked; the return below stops the
            // start either way.
            UIMessageBox.showOkCanel(Localization.Get(LocalizationTag.SERVER_MESSAGE_20018), Localization.Get(LocalizationTag.UI_MENU_SHOP), Localization.Get(LocalizationTag.UI_MENU_CANCEL),() => {
                if (panelOpenAddAp != null) {
                    panelOpenAddAp.OnClick();
                }
            });
            return;
        }

        // Normal stages need 5 free slots and special dungeons need 1, and the count is inserted
        // into the warning text.
        int needInventory = 5;
        if(_stageType == StageType.special)
        {
            needInventory = 1;
        }
        if (UIInventory.Instance != null && !UIInventory.Instance.HasEmptyInventorySlot(needInventory))
        {
            string message = string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_LACKOFINVENTORY_STARTGAME), needInventory);
            // Unlike the AP check, this is only a warning: the callback is sendDataStartGame
            // itself, so confirming starts the game anyway.
            UIMessageBox.showOkCanel(message, Localization.Get(LocalizationTag.UI_MENU_OK), Localization.Get(LocalizationTag.UI_MENU_CANCEL), sendDataStartGame);
            return;
        }

        sendDataStartGame();
    }

    private void sendDataStartGame()
    {
        // 스테이지 내에서 로비 아이템을 사용하지 않으면 게임 시작 후 다시 환급받기 때문에 이를 상쇄할 목적으로 돈을 추가함... (오해 X)
        PlayerBaseInformationManager.Instance.gold = PlayerBaseInformationManager.Instance.gold + PlayerStatusManager.Instance.usedGoldToBuyLobbyItem;

        Dictionary<string, object> data_dic = new Dictionary<string, object>();
        // The payload under "data" has three slots: an int array of stage type, difficulty and
        // level; the indices of purchased lobby items; and the character id.
        object[] data = new object[3];
        data[0] = new int[] { (int)_stageType, (int)_stageDiff, _stageLevel };
        List<int> targetItems = new List<int>();
        // Only flagged slots are collected; for example, flags {true, false, true} give [0, 2].
        for (int i = 0; i < PlayerStatusManager.Instance.purchasedLobbyItems.Length; ++i)
        {
            if (!PlayerStatusManager.Instance.purchasedLobbyItems[i])
                continue;
            targetItems.Add(i);
        }
        data[1] = targetItems;
        int characterId = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.characterId);
        data[2] = characterId;
        data_dic.Add("data", data);
        // The local stage info is stored from the same three values before the request coroutine
        // starts.
        SceneManager.LoadStageInfo(new StageLevelInfo()
        {
            _type = _stageType, 
            _difficulty = _stageDiff,
            _level = _stageLevel
        });
        StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.start_game, data_dic));
    }

    private void openGameReadyPanel(UIPanelOpen backTo)
    {
        if(panelOpenGameReady == null)
        {
            return;
        }

        // The labels are refreshed before opening, so the panel shows the type and level just
        // chosen. With no linked panel, nothing runs.
        updateStageLabels();        
        updateReadyGameTitleLabel();
        panelOpenGameReady.backTo = backTo;
        panelOpenGameReady.OnClick();
    }

    private void updateReadyGameTitleLabel()
    {
        if(readyGameTitleLabel == null)
            return;

        switch(_stageType)
        {
            // Normal and any other type get the default stage title; only special uses the title
            // given to SetGameReadyTitle.
            default:
                readyGameTitleLabel.text = Localization.Get(LocalizationTag.UI_MENU_STAGE);
                break;
            case StageType.special:
                readyGameTitleLabel.text = _gameReadyTitle;
                break;
            case StageType.freePlay:
                readyGameTitleLabel.text = Localization.Get(LocalizationTag.UI_MENU_FREEPLAY);
                break;
        }
    }

    private void updateStageLabels()
    {
        if(uiLobbyGameStartButtons == null)
            return;
        // Every button gets the same type and level, and each one supplies its own difficulty.
        foreach(UILobbyGameStartButton uiLobbyGameStartButton in uiLobbyGameStartButtons)
        {
            if(uiLobbyGameStartButton == null)
                continue;
            uiLobbyGameStartButton.UpdateUI(_stageType, _stageLevel);
        }
    }
}
