/*
 * Shows the player's cash, gold, AP, level and experience on NGUI labels through a static entry
 * point that forwards to the single live instance. A cash or gold update restarts a coroutine that
 * counts the label from the value last shown to the new total over a one-second CartonTime, then
 * snaps it to the exact total. It subscribes to the ExpContainer level-up event in Awake, filling
 * AP to the maximum on level-up, and unsubscribes in OnDestroy. The timers are created in Start,
 * so cash and gold updates rely on Start having run.
 */
using UnityEngine;
using System.Text;
using System.Collections;

public class UIPlayerMoneyAp : MonoBehaviour
{
    public enum playerMoneyApType
    {
        cash = 0,
        gold = 1,
        ap = 2,
        exp = 3,
    }

    public UILabel playerCashLabel;
    public UILabel playerGoldLabel;
    public UILabel playerApCountLabel;
    public UILabel playerMakingPowerLabel;

    public UILabel playerNickNameLabel;
    public UILabel playerLevelLabel;
	public UILabel playerExpLabel;
    public UILabel dailyTicketUsageCountLabel;

    private CartonTime updateGoldUITimer;
    private CartonTime updateCashUITimer;
    private CartonTime updatePlayerExpUITimer;

    /// <summary>
    /// Start is the value shown when the count restarted, current is what the label shows now, and
    /// gap is the target minus start. Example: the label shows 1000 and gold becomes 1500, so start
    /// is 1000 and gap is 500; at 40% of the timer the label shows 1200.
    /// </summary>
    private int updateGoldStart;
    private int updateCashStart;

    /// <summary>
    /// Starts at zero, so the first cash or gold update counts up from 0.
    /// </summary>
    private int updateGoldCurrent;
    private int updateCashCurrent;

    private int updateGoldGap;
    private int updateCashGap;

    /// <summary>
    /// Filled by GetMyPureExpInfo on each exp update.
    /// </summary>
    private int pureCurrentExp;
    private int pureCurrentExpMax;

    private static UIPlayerMoneyAp instance;

    private void Awake()
    {
        instance = this;
        if (ExpContainer.Instance != null)
        {
            ExpContainer.Instance.levelUpAction += this.levelUpAction;
        }
    }

    private void OnDestroy()
    {
        if (ExpContainer.Instance != null)
        {
            ExpContainer.Instance.levelUpAction -= this.levelUpAction;
        }
        StopAllCoroutines();
        instance = null;
    }

    private void Start()
    {
        this.updateGoldUITimer = new CartonTime(1.0f);
        this.updateCashUITimer = new CartonTime(1.0f);
        this.updatePlayerExpUITimer = new CartonTime(1.0f);
    }

    public static void SetPlayerNickName(string name)
    {
        if (instance == null)
        {
            return;
        }
        if (instance.playerNickNameLabel != null)
        {
            instance.playerNickNameLabel.text = name;
        }
    }

    public static void UpdatePlayerMoneyAp(playerMoneyApType type)
    {
        if (instance == null)
        {
            return;
        }
        instance.DoUpdatePlayerMoneyAp(type);
    }

    public void DoUpdatePlayerMoneyAp(playerMoneyApType type)
    {
        switch (type)
        {
            case playerMoneyApType.exp:
            {
                if (ExpContainer.Instance == null)
                {
                    break;
                }
                ExpContainer.Instance.GetMyPureExpInfo(out pureCurrentExp, out pureCurrentExpMax);
                if (this.playerLevelLabel != null)
                {
                    this.playerLevelLabel.text = ExpContainer.Instance.GetMyUserLevel().ToString();
                }
                if (this.playerExpLabel != null)
                {
                    StringBuilder sb = new StringBuilder();
                    // Below the level cap the label reads current / max with a one-decimal
                    // percentage, so 450 of 1000 shows 45.0%; at the cap it shows the localized
                    // max text.
                    if (ExpContainer.Instance != null && ExpContainer.Instance.GetMyUserLevel() < Constants.USERLEVEL_MAX)
                    {
                        sb.Append(CartonUnityHelper.SeperatedPointString(pureCurrentExp));
                        sb.Append(" / ");
                        sb.Append(CartonUnityHelper.SeperatedPointString(pureCurrentExpMax));
                        sb.AppendFormat(" ({0:0.0}%)", (float)pureCurrentExp / (float)pureCurrentExpMax * 100f);
                    }
                    else
                    {
                        sb.Append(Localization.Get(LocalizationTag.UI_MAX));
                    }
                    this.playerExpLabel.text = sb.ToString();
                }
                break;
            }
            case playerMoneyApType.cash:
            {
                if (this.playerCashLabel != null)
                {
                    this.resetUpdateCashUI();
                }
                break;
            }
            case playerMoneyApType.gold:
            { 
                if (this.playerGoldLabel != null)
                {
                    this.resetUpdateGoldUI();
                }
                break;
            }
            case playerMoneyApType.ap:
            {
                // PlayerBaseInformationManager.Instance is read without a null check here, unlike
                // in levelUpAction.
                int ap = PlayerBaseInformationManager.Instance.AP;
                if (this.playerApCountLabel != null)
                {
                    this.playerApCountLabel.text = ap.ToString();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Restarting from the currently displayed value lets an interrupted count continue from where
    /// it stopped instead of jumping. StopCoroutine with a string only stops coroutines started
    /// with that same string, so the name must match the method exactly.
    /// </summary>
    private void resetUpdateGoldUI()
    {
        StopCoroutine("doUpdateGoldUI");
        this.updateGoldStart = this.updateGoldCurrent;
        this.updateGoldGap = PlayerBaseInformationManager.Instance.gold - this.updateGoldStart;
        this.updateGoldUITimer.Reset();
        StartCoroutine("doUpdateGoldUI");
    }

    private void resetUpdateCashUI()
    {
        StopCoroutine("doUpateCashUI");
        this.updateCashStart = this.updateCashCurrent;
        this.updateCashGap = PlayerBaseInformationManager.Instance.cash - this.updateCashStart;
        this.updateCashUITimer.Reset();
        StartCoroutine("doUpateCashUI");
    }

    private void resetUpdatePlayerExpUI()
    {
        StopCoroutine("doUpdatePlayerExpUI");
        updatePlayerExpUITimer.Reset();
        StartCoroutine("doUpdatePlayerExpUI");
    }

    /// <summary>
    /// Only when AP is below the maximum: it fills AP, zeroes the charge time and redraws the AP
    /// label.
    /// </summary>
    private void levelUpAction()
    {
        if (PlayerBaseInformationManager.Instance != null && ExpContainer.Instance != null && PlayerBaseInformationManager.Instance.AP < Constants.COUNT_AP_MAX)
        {
            PlayerBaseInformationManager.Instance.AP = Constants.COUNT_AP_MAX;
            PlayerBaseInformationManager.Instance.ApChargeTime = 0;
            DoUpdatePlayerMoneyAp(playerMoneyApType.ap);
        }
    }

    IEnumerator doUpdateGoldUI()
    {
        while (!this.updateGoldUITimer.CheckTimeOver())
        {
            // The cast truncates toward zero, so intermediate values can lag the exact fraction by
            // less than one unit.
            updateGoldCurrent = updateGoldStart + (int)(updateGoldGap * updateGoldUITimer.GetPassedPercentage());
            if (this.playerGoldLabel != null)
            {
                this.playerGoldLabel.text = CartonUnityHelper.SeperatedPointString(updateGoldCurrent);
            }
            yield return new WaitForFixedUpdate();
        }
        // The final value is read from the live total, not from start plus gap, so the label ends
        // on the current amount.
        if (this.playerGoldLabel != null)
        {
            this.updateGoldCurrent = PlayerBaseInformationManager.Instance.gold;
            this.playerGoldLabel.text = CartonUnityHelper.SeperatedPointString(updateGoldCurrent);
        }
    }

    /// <summary>
    /// Same counting scheme as doUpdateGoldUI, applied to cash.
    /// </summary>
    IEnumerator doUpateCashUI()
    {
        while (!this.updateCashUITimer.CheckTimeOver())
        {
            updateCashCurrent = updateCashStart + (int)(updateCashGap * updateCashUITimer.GetPassedPercentage());
            if (this.playerCashLabel != null)
            {
                this.playerCashLabel.text = CartonUnityHelper.SeperatedPointString(updateCashCurrent);
            }
            yield return new WaitForFixedUpdate();
        }
        if (this.playerCashLabel != null)
        {
            this.updateCashCurrent = PlayerBaseInformationManager.Instance.cash;
            this.playerCashLabel.text = CartonUnityHelper.SeperatedPointString(updateCashCurrent);
        }
    }

    IEnumerator doUpdatePlayerExpUI()
    {
        while (!this.updatePlayerExpUITimer.CheckTimeOver())
        {
            yield return new WaitForFixedUpdate();
        }
    }

}
