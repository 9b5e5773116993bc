using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pause popup that switches between the pause, quit-confirm and resume-countdown groups.
/// </summary>
public class UIIngamePauseMenu : MonoBehaviour
{
    public enum State
    {
        Pause,
        Quit,
        ResumeCount,
    }

    // 게임 패널
    public UIPanelOpen panelOpenInGamePause;
    // 게임오버 패널
    public UIPanelOpen panelOpenInGameGameOver;

    // 인게임 일시정지 상태를 표시하는 그룹
    public GameObject  pauseGroup;
    // 인게임 게임 재개를 위한 카운트 다운 그룹
    public GameObject  resumeCountGroup;
    // 인게임 게임 종료 확인 그룹
    public GameObject  quitGameGroup;
    // 카운트 다운 라벨
    public UILabel     resumeCountLabel;

    private       State _state;
    private       float _countDownStart = 3f;

    public State ShowState
    {
        get { return _state; }
    }

    public void Show(State state)
    {
        // The state is stored even when the panel is missing, so CheckAndHide still acts on it.
        _state = state;

        if (null == panelOpenInGamePause)
        {
            return;
        }

        panelOpenInGamePause.OnClick();

        // All three groups are hidden first, then only the one matching the state is shown, so at
        // most one is visible.
        if (true == NGUITools.GetActive(pauseGroup))
        {
            NGUITools.SetActive(pauseGroup, false);
        }

        if (true == NGUITools.GetActive(resumeCountGroup))
        {
            NGUITools.SetActive(resumeCountGroup, false);
        }

        if (true == NGUITools.GetActive(quitGameGroup))
        {
            NGUITools.SetActive(quitGameGroup, false);
        }

        switch (state)
        {
            case State.Pause:
                NGUITools.SetActive(pauseGroup, true);
                break;

            case State.Quit:
                NGUITools.SetActive(quitGameGroup, true);
                break;

            case State.ResumeCount:
                NGUITools.SetActive(resumeCountGroup, true);
                break;
        }
    }

    public void PanelOpenIngameGameOver()
    {
        // 게임 오버 패널 출력
        if (null == panelOpenInGameGameOver) return ;
        panelOpenInGameGameOver.OnClick();
    }

    // 버튼 인풋 이벤트
    // 게임 시작 버튼이 클릭되었을 때의 이벤트
    public void OnResumeGameButtonClick()
    {
        Show(State.ResumeCount);
        // Started by name; it resumes the game when the countdown ends.
        StartCoroutine("doCountDown");
    }
    // 게임 종료 버튼이 클릭되었을 때의 이벤트
    public void OnQuitGameButtonClick()
    {
        Show(State.Quit);
    }
    // 게임 종료 Yes 버튼이 클릭되었을 때의 이벤트
    public void OnQuitYesButtonClick()
    {
		// 일단 패널을 닫는다.
        if (panelOpenInGameGameOver != null)
        {
            panelOpenInGameGameOver.OnClick();
        }
        // 인게임에서 애러가 나지 않도록 타임 스케일 세팅을 초기화 시킨다.
        Time.timeScale = 1f;

        // 새로운 레벨정보에서 플레이중인 스테이지의 정보를 가져온다.
        StageLevelInfo info = SceneManager.getStageLevelInfo();
        // getStageLevelInfo must return a non-null value here.
        if (info._type == StageType.freePlay)
        {
            // 자유모드에서 빠져나온것임을 지정합니다.
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.exitFreePlay);
        }
        else
        {
            //Player의 로비씬 로딩상태를 게임을 종료했다고 저장한다
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.exitGame);
        }
                
        // 스테이지 내용을 받아오고
        Stage stage = FindObjectOfType<Stage>();
        // 스테이지에서 로비씬으로 진입한다
        stage.enterLobby();
    }
    // 게임 종료 No 버튼이 클릭되었을 때의 이벤트
    public void OnQuitNoButtonClick()
    {
        Show(State.Pause);
    }

    // 뒤로가기 버튼이 클릭되었을 때의 이벤트
    public bool CheckAndHide()
    {
		// 현재 게임 중 팝업창이 열려있지 않으면 리턴
        if(UIPanelOpenManager.getPanelOpenState() != UIPanelOpenManager.panelOpenState.inGamePause)
        {
            // false tells the caller that the back key was not handled by this menu.
            return false;
        }

		// 현재 패널의 상태에 따라 ..
        switch (_state)
        {
            // Back during pause starts the resume countdown, and back during quit returns to
            // pause. During the countdown nothing changes, but the key is still reported as
            // handled.
            case State.Pause:
               OnResumeGameButtonClick(); // 재시작 버튼 이벤트로 넘어간다
                break;
            case State.Quit:
                OnQuitNoButtonClick();
                break;
        }

        return true;
    }

    #region Coroutine_Method
    private System.Collections.IEnumerator doCountDown()
    {
        // realtimeSinceStartup keeps advancing whatever Time.timeScale is, so the countdown runs
        // while the game is paused.
        float endTime = Time.realtimeSinceStartup + _countDownStart;
        float timeVal = endTime - Time.realtimeSinceStartup;
        int second = Mathf.CeilToInt(_countDownStart);
        resumeCountLabel.text = second.ToString();

        while (timeVal > 0f)
        {
            timeVal = endTime - Time.realtimeSinceStartup;
            second = Mathf.CeilToInt(timeVal);
            // The label shows 3, 2, 1 and never 0; "1" stays up until the game resumes.
            if (0 < second)
            {
                resumeCountLabel.text = second.ToString();
            }
            yield return null;
        }

        // 인게임 씬을 찾아오고,
        InGameScene scene = FindObjectOfType(typeof (InGameScene)) as InGameScene;
        
        // 인게임 씬이 있으면 플레이어 이동과 게임을 재개한다
        if (scene != null)
        {
            scene.ResumePlayerMove();
            scene.ResumeGame();
        }
    }
    #endregion
}
