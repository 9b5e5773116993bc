/*
 * Runs the continue-game screen. On enable it reads the continuable character list from
 * PlayerStatusManager, fills a recycled scroll view, preselects the first character that is unused
 * and bought, sets the notice text and starts a real-time countdown. UpdateUI enables the continue
 * button only when a character is selected, the continue count is still inside the price table,
 * the player holds enough of the priced currency, and the countdown has not finished. When the
 * countdown runs out, it disables the button, waits one more second and ends the game through
 * OnEndGameButtonClick. A continue click sends the selected character id to the server.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;

public class UIContinueCharListManager : MonoBehaviour
{
    /// <summary>
    /// -1 means no character is selected; checkUnusedCharIdx sets this and clickedIdx on every
    /// Refresh.
    /// </summary>
    public int selectedIdx = -1;

    public GameObject continueGameButton;
    public UILabel   goldLabel;
    public UILabel   cashLabel;
    public UILabel   continueCostLabel;
    public UILabel   countDownLabel;
    public UILabel   noticeLabel;

    public int clickedIdx = 0;

    [HideInInspector] public List<int> items = new List<int>();

    UIScrollViewRecycleViewer uiScrollViewRecycleViewer;

    /// <summary>
    /// Countdown length in seconds; with 9 the label starts at "9".
    /// </summary>
    private float _countDownStart = 9f;
    /// <summary>
    /// Label colour captured in Awake, so getContinueButtonEnable can restore it after turning the
    /// cost red.
    /// </summary>
    private Color contiuneCostLabelColor;
    /// <summary>
    /// Set to true when the countdown finishes; from then on getContinueButtonEnable always returns
    /// false.
    /// </summary>
    private bool _countDownEndFlag = false;
    /// <summary>
    /// Reused for the cost text and cleared by setting Length to 0 before each build.
    /// </summary>
    private StringBuilder sb = null;

    void Awake()
    {
        if (null != continueCostLabel)
        {
            contiuneCostLabelColor = continueCostLabel.color;
        }

        if (null == sb)
        {
            sb = new StringBuilder();
        }
    }

    /// <summary>
    /// Callers must check that selectedIdx is not negative first; with -1 the list indexer throws.
    /// </summary>
    public int GetSelectedCharId()
    {
        return items[selectedIdx];
    }

    /// <summary>
    /// More than one character gives the select message, zero or fewer gives the lack message, and
    /// exactly one leaves the label empty.
    /// </summary>
    public void SetNoticeLabel(int continuableCharCnt)
    {
        if (null == noticeLabel)
        {
            return;
        }

        string noticeMessage = string.Empty;

        if (1 < continuableCharCnt)
        {
            noticeMessage = Localization.Get(LocalizationTag.UI_CONTINUEGAME_NOTICE_SELECT);
        }
        else if (0 >= continuableCharCnt)
        {
            noticeMessage = Localization.Get(LocalizationTag.UI_CONTINUEGAME_NOTICE_LACKCHAR);
        }

        noticeLabel.text = noticeMessage;
    }

    /// <summary>
    /// The scroll viewer is fetched or added and re-initialised with the new count and
    /// onIndexChanged as its per-item callback. The selection must be computed before UpdateUI,
    /// because button enabling and the forced item redraw both read selectedIdx.
    /// </summary>
    public void Refresh(List<int> newItems)
    {
        items.Clear();
        items = newItems;

        uiScrollViewRecycleViewer = gameObject.GetComponent<UIScrollViewRecycleViewer>();
        if (null == uiScrollViewRecycleViewer)
        {
            uiScrollViewRecycleViewer = gameObject.AddComponent<UIScrollViewRecycleViewer>();
        }
        uiScrollViewRecycleViewer.initialize(items.Count, 1, onIndexChanged, false);

        UIGrid grid = gameObject.GetComponent<UIGrid>();
        if (null != grid)
        {
            grid.Reposition();
        }

        checkUnusedCharIdx(newItems);
        UpdateUI();
    }

    /// <summary>
    /// Called by the recycle viewer for each visible slot; indexes past the list are ignored, and
    /// the item gets this manager before it reads its data.
    /// </summary>
    void onIndexChanged(RecycleItem item)
    {
        // 项目刷新的时候调用
        if (null == items || item.index >= items.Count)
        {
            return;
        }

        UIContinueCharListItem guiItem = item.target.GetComponent<UIContinueCharListItem>();
        if (null == guiItem)
        {
            return;
        }
        if (null == guiItem.manager)
        {
            guiItem.manager = this;
        }
        guiItem.UpdateInformation(item.index);
    }

    /// <summary>
    /// The button state is computed first, because it also sets the cost label colour; the cost
    /// text is updated next, then every item is redrawn to show the current selection.
    /// </summary>
    public void UpdateUI()
    {
        CartonUnityHelper.SetButtonEnable(continueGameButton, getContinueButtonEnable());
        updateCostLabel();
        sortUIItem();
    }

    // 鼠标点击界面上的结束游戏按钮的事件响应方法
    public void OnEndGameButtonClick()
    {
        // Stops the countdown so it cannot call this method a second time, and resets timeScale to
        // 1 before the character's death processing runs.
        StopCoroutine("doStartCountDown");
        Time.timeScale     = 1.0f;

        pveCharacterHp pch = MonoBehaviour.FindObjectOfType(typeof(pveCharacterHp)) as pveCharacterHp;
        if (null != pch)
        {
            pch.DieProc();
        }
    }

    // 鼠标点击界面上的继续游戏按钮的事件响应方法
    public void OnContinueGameButtonClick()
    {
        StopCoroutine("doStartCountDown");

        // The selection is read from the first manager found in the scene. Nothing is sent when no
        // character is selected.
        UIContinueCharListManager manager = MonoBehaviour.FindObjectOfType(typeof(UIContinueCharListManager)) as UIContinueCharListManager;
        if (null == manager)
        {
            return;
        }

        if (0 > manager.selectedIdx)
        {
            return;
        }

        // 告诉服务器玩家选择了该角色继续游戏
        Dictionary<string, object> data = new Dictionary<string, System.Object>();
        data.Add("character", manager.GetSelectedCharId());
        // The send runs as a coroutine on this component, so OnDisable's StopAllCoroutines also
        // halts it.
        StartCoroutine( NetworkModule.NetworkManager.Instance.sendData(NetworkModule.PacketInfo.continue_game, data, true ) );
    }

    private void sortUIItem()
    {
        uiScrollViewRecycleViewer.ForceUpdateAllItem();
    }

    private void updateCostLabel()
    {
        if (null != goldLabel)
        {
            goldLabel.text = CartonUnityHelper.SeperatedPointString(PlayerBaseInformationManager.Instance.gold);
        }

        if (null != cashLabel)
        {
            cashLabel.text = CartonUnityHelper.SeperatedPointString(PlayerBaseInformationManager.Instance.cash);
        }

        if (null != continueCostLabel)
        {
            int count = 0;
            if (null != PlayerStatusManager.Instance)
            {
                count = PlayerStatusManager.Instance.GetContinueGameCount();
            }
            // The table has two columns, so Length / 2 is its row count; the count is clamped to
            // the last row. With 4 rows, a count of 6 becomes min(6, 3) = 3.
            count = Mathf.Min(count, Constants.PRICEINFOS_CONTIUNE_GAME.Length / 2 - 1);

            sb.Length = 0;
            sb.Append(CartonUnityHelper.SeperatedPointString(Constants.PRICEINFOS_CONTIUNE_GAME[count, 1]));
            sb.Append(" ");

            // Column 0 holds the currency code (2 shows RUBY, anything else shows GOLD), and
            // column 1 holds the price.
            switch (Constants.PRICEINFOS_CONTIUNE_GAME[count, 0])
            {
                case 2:
                    sb.Append("RUBY");
                    break;

                default:
                    sb.Append("GOLD");
                    break;
            }
            continueCostLabel.text = sb.ToString();
        }
    }

    /// <summary>
    /// Picks the first id that is absent from the used list and marked true in
    /// lobbyCharacterBuyStates; ids missing from that map are skipped. For items [5,7,9], used [5]
    /// and buy states {7:false, 9:true}, selectedIdx becomes 2.
    /// </summary>
    private void checkUnusedCharIdx(List<int> newItems)
    {
        selectedIdx = -1;	// 선택되지 않았음을 표시
        clickedIdx = 0;		// clickedIdx 0 번 위치의 UI가 선택되어도 아직 선택되지 않았음을 표시

        // Without the status manager or its used list, the selection stays at -1, so the continue
        // button stays disabled.
        if (null == PlayerStatusManager.Instance || null == PlayerStatusManager.Instance.usedContiueCharList)
        {
            return;
        }

        for (int i = 0; i < newItems.Count; i ++)
        {
            if (0 > PlayerStatusManager.Instance.usedContiueCharList.FindIndex(x => x == newItems[i]))	// 사용되지 않은 경우
            {
                if (null != PlayerStatusManager.Instance)
                {
                    if (false == PlayerStatusManager.Instance.lobbyCharacterBuyStates.ContainsKey(newItems[i]))
                    {
                        continue;
                    }
                    if (false == PlayerStatusManager.Instance.lobbyCharacterBuyStates[newItems[i]])	// 구매하지 않은 캐릭터일 수 있으니 구매상태를 확인
                    {
                        continue;
                    }
                }
                selectedIdx = i;
                clickedIdx = i;
                break;
            }
        }
    }

    private bool getContinueButtonEnable()
    {
        bool isCountDownEnd = true;
        if (true == _countDownEndFlag)
        {
            // Whenever the flag is true, this makes isCountDownEnd false, so the final assignment
            // forces ret to false after the countdown.
            isCountDownEnd = !_countDownEndFlag;
        }

        bool ret = true;

        // With no status manager, count equals the row count, which fails the check below and
        // disables the button.
        int count = (null != PlayerStatusManager.Instance) ? PlayerStatusManager.Instance.GetContinueGameCount() : Constants.PRICEINFOS_CONTIUNE_GAME.Length / 2;
        int money = 0;
        // Clamped the same way as in updateCostLabel, so the shown price and the checked price
        // come from the same row.
        int row  = Mathf.Min(count, Constants.PRICEINFOS_CONTIUNE_GAME.Length / 2 - 1);
        int price = Constants.PRICEINFOS_CONTIUNE_GAME[row, 1];

        if (count >= (Constants.PRICEINFOS_CONTIUNE_GAME.Length / 2) || selectedIdx < 0 )
        {
            ret = false;
        }

        switch (Constants.PRICEINFOS_CONTIUNE_GAME[row, 0])
        {
            case 2:
                money = (null != PlayerBaseInformationManager.Instance) ? PlayerBaseInformationManager.Instance.cash : 0;
                break;

            default:
                money = (null != PlayerBaseInformationManager.Instance) ? PlayerBaseInformationManager.Instance.gold : 0;
                break;
        }

        // The cost label turns red when funds are short, and the saved colour comes back once they
        // suffice, even if another check keeps the button disabled.
        if (money < price)
        {
            if (null != continueCostLabel)
            {
                continueCostLabel.color = new Color(1f, 0f, 0f);
            }

            ret = false;
        }
        else
        {
            if (null != continueCostLabel)
            {
                continueCostLabel.color = contiuneCostLabelColor;
            }
        }

        if (true == _countDownEndFlag)
        {
            ret = isCountDownEnd;
        }

        return ret;
    }

    #region CoroutineFunction
    // 카운트다운 코루틴 메서드
    System.Collections.IEnumerator doStartCountDown()
    {
        // Uses realtimeSinceStartup, so the countdown keeps running whatever Time.timeScale is.
        // The label shows the ceiling of the remaining time: 8.3 s shows 9, and 0.2 s shows 1.
        float endTime      = Time.realtimeSinceStartup + _countDownStart;
        float timeVal      = endTime - Time.realtimeSinceStartup;
        int   second       = Mathf.CeilToInt(_countDownStart);
        _countDownEndFlag  = false;
        countDownLabel.text = second.ToString();

        while (timeVal > 0f)
        {
            timeVal = endTime - Time.realtimeSinceStartup;
            second              = Mathf.CeilToInt(timeVal);
            countDownLabel.text = second.ToString();
            yield return null;
        }

        _countDownEndFlag   = true;
        // When the loop exits, timeVal is zero or slightly negative, and CeilToInt gives 0 here.
        countDownLabel.text = second.ToString();

        // The button is disabled right away; because the flag is already set, any later UpdateUI
        // keeps it disabled too.
        CartonUnityHelper.SetButtonEnable(continueGameButton, false);
        // 퇴장하는 연출을 대기한다

        endTime = Time.realtimeSinceStartup + 1.0f;
        // This second real-time loop waits one second before ending the game.
        timeVal = endTime - Time.realtimeSinceStartup;

        while (timeVal > 0f)
        {
            timeVal = endTime - Time.realtimeSinceStartup;
            yield return null;
        }

        OnEndGameButtonClick();
    }
    #endregion

    #region UNITY_MONOBEHAVIOUR_METHOD

    void OnEnable()
    {
        int continuableCharCnt = 0;
        // The out parameter fills continuableCharCnt; without the status manager the list is empty
        // and the count stays 0, which shows the lack-character notice.
        Refresh((null != PlayerStatusManager.Instance) ? PlayerStatusManager.Instance.GetContinueCharList(out continuableCharCnt) : new List<int>());
        SetNoticeLabel(continuableCharCnt);
        // Started by name so that the StopCoroutine("doStartCountDown") calls in both button
        // handlers can stop it.
        StartCoroutine("doStartCountDown");
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    #endregion
}
