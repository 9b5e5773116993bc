/*
 * Runs the in-game HUD, panels and pause. Awake finds the pause menu, the fx manager, the
 * special-stage timer and the character hp once, and notes whether the stage is special. Start
 * opens the in-game panel, sets the character icon, shows the stage notice and starts the
 * countdown on special stages. Update hands Escape to the pause menu or pauses, depending on the
 * panel state. PauseGame freezes time, player movement and the countdown; ResumeGame restores time
 * and the countdown and reopens the panel, but leaves player movement to ResumePlayerMove.
 */
using UnityEngine;

/// <summary>
/// 인게임 씬 관리: HUD(점수, 골드, 콤보 보너스, 캐릭터 아이콘), 인게임 패널 전환, 일시정지와 재개.
/// </summary>
public class InGameScene : MonoBehaviour
{
    public UIPanelOpen panelOpenIngame;
    public UIPanelOpen panelOpenIngameContinue;
    public UILabel gameScoreLabel;
    public UILabel gameGoldLabel;
    public UILabel gameComboBonusRateLabel;
    public UICharIcon ingameCharIcon;

    UIIngamePauseMenu _uiIngamePauseMenu;
    UIIngameFxManager _uiIngameFxMgr;
    UIIngameSpecialStageTimer _uiSpecialStageTimer;
    PlayerMove _playerMove;
    pveCharacterHp _pveCharHp;
    bool _isSpecialStage;

    void Awake()
    {
        _uiIngamePauseMenu = FindObjectOfType<UIIngamePauseMenu>();
        _uiIngameFxMgr = FindObjectOfType<UIIngameFxManager>();
        _uiSpecialStageTimer = FindObjectOfType<UIIngameSpecialStageTimer>();
        _pveCharHp = FindObjectOfType<pveCharacterHp>();

        UIOption uiOption = FindObjectOfType<UIOption>();
        if (uiOption != null)
            uiOption.Initialize();

        StageLevelInfo levelInfo = SceneManager.getStageLevelInfo();
        // A missing level info counts as a normal stage, so the countdown is then never started,
        // paused or resumed.
        _isSpecialStage = levelInfo != null && levelInfo._type == StageType.special;
    }

    void Start()
    {
        PanelOpenIngame();
        UpdateUIIngameCharIcon();

        if (_uiIngameFxMgr != null)
        {
            _uiIngameFxMgr.ShowStageNotice();
        }

        // 유성몬스터 모드는 제한시간 카운트다운
        if (_isSpecialStage && _uiSpecialStageTimer != null)
        {
            _uiSpecialStageTimer.StartCountDown();
        }
    }

    void Update()
    {
        // Escape is read on key up, so it counts once per release.
        if (Input.GetKeyUp(KeyCode.Escape) == true)
        {
            // If the loading screen shows, CheckAndHide is not called; otherwise, when
            // CheckAndHide returns true, this press does nothing more.
            if (UILoading.IsShow() == true ||
                UIMessageBox.CheckAndHide() == true)
            {
                return;
            }

            switch (UIPanelOpenManager.getPanelOpenState())
            {
                // Escape during a pause goes to the pause menu's CheckAndHide instead of pausing
                // again.
                case UIPanelOpenManager.panelOpenState.inGamePause:
                    if (_uiIngamePauseMenu != null)
                    {
                        _uiIngamePauseMenu.CheckAndHide();
                    }
                    break;

                // These three states ignore Escape.
                case UIPanelOpenManager.panelOpenState.inGameContiue:
                case UIPanelOpenManager.panelOpenState.inGameGameOver:
                case UIPanelOpenManager.panelOpenState.inGameQuit:
                    break;

                // Any other panel state pauses the game.
                default:
                    PauseGame();
                    break;
            }
        }
    }

    #region HUD
    public void UpdateUIGameScore(float score)
    {
        // The score is floored before formatting, so 1234.9 shows as 1234 with separators.
        gameScoreLabel.text = CartonUnityHelper.SeperatedPointString(Mathf.FloorToInt(score));
    }

    public void UpdateUIGameGold(int gold)
    {
        gameGoldLabel.text = CartonUnityHelper.SeperatedPointString(gold);
    }

    public void UpdateUIGameComboBonusRate(float rate)
    {
        // The rate shows one decimal: 2 becomes x2.0 and 1.34 becomes x1.3.
        gameComboBonusRateLabel.text = string.Format("x{0:0.0}", rate);
    }

    // 플레이 중인 캐릭터 (이어하기로 바뀔 수 있음)
    public void UpdateUIIngameCharIcon()
    {
        if (ingameCharIcon == null) return;

        StageLevelInfo levelInfo = SceneManager.getStageLevelInfo();
        PlayerStatusManager.PlayerStatus status = PlayerStatusManager.PlayerStatus.characterId;
        // Free play reads freePlayCharId; other stages, and a missing level info, read
        // characterId.
        if (levelInfo != null && levelInfo._type == StageType.freePlay)
        {
            status = PlayerStatusManager.PlayerStatus.freePlayCharId;
        }
        int id = PlayerStatusManager.Instance.getValue<int>(status);
        ingameCharIcon.UpdateIcon(id, PlayerStatusManager.Instance.GetCharacterLevel(id));
    }
    #endregion

    #region Panel
    public void PanelOpenIngame()
    {
        panelOpenIngame.OnClick();
    }

    public void PanelOpenIngameContinue()
    {
        panelOpenIngameContinue.OnClick();
    }
    #endregion

    #region Pause
    void PauseGame()
    {
        // There is no pause without a pause menu, or once the pve character is dead.
        if (_uiIngamePauseMenu == null) return;
        if (_pveCharHp != null && _pveCharHp.IsDead()) return;

        // A time scale of 0 stops Time.time and Time.deltaTime, so the timers, movement and
        // WaitForSeconds that use them halt.
        Time.timeScale = 0f;
        PausePlayerMove();
        if (_isSpecialStage && _uiSpecialStageTimer != null)
        {
            _uiSpecialStageTimer.PauseCountDown();
        }
        _uiIngamePauseMenu.Show(UIIngamePauseMenu.State.Pause);
    }

    public void ResumeGame()
    {
        // Always set back to 1, whatever scale was in effect before the pause.
        Time.timeScale = 1f;
        PanelOpenIngame();
        if (_isSpecialStage && _uiSpecialStageTimer != null)
        {
            _uiSpecialStageTimer.ResumeCountDown();
        }
    }

    public void PausePlayerMove()
    {
        // PlayerMove is found on first use and cached; without one, the call does nothing.
        if (_playerMove == null) _playerMove = FindObjectOfType<PlayerMove>();
        if (_playerMove == null) return;
        _playerMove.updatePosFlag = false;
    }

    public void ResumePlayerMove()
    {
        if (_playerMove == null) _playerMove = FindObjectOfType<PlayerMove>();
        if (_playerMove == null) return;
        _playerMove.updatePosFlag = true;
    }
    #endregion
}
