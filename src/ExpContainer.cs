/*
 * Turns a player's total experience into a user level and a progress bar, using a
 * rank-to-threshold table that the singleton loads on first access. GetUserLevel scans ranks
 * upward from a start point and stops at the first threshold the experience does not reach. For
 * the local player it also keeps the last known level across calls: the first call only records
 * it. Later calls that find a higher level collect artifact-slot unlock messages, show the
 * level-up box and raise levelUpAction. ResetCheckEnvironment returns the container to the silent
 * first-call mode.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Text;
using System.Xml.Serialization;

public class ExpElement
{
    /// <summary>
    /// rank is the table key and LoadData reads it by reflection, which is why it is a property
    /// while exp is a plain field.
    /// </summary>
    public int rank { get; set; }
    /// <summary>
    /// Minimum total experience needed to reach this rank.
    /// </summary>
    public int exp;

    public void Clear()
    {
        this.rank = 1;
        this.exp = 0;
    }
}

public class ExpContainer : ExcelBaseContainer<int, ExpElement>
{
    private static ExpContainer instance;

    private static string localPath = Application.dataPath + "/Resources/Xmls/Common/";
    private static string fileName = "ExpTable.xml";
    private static string applicationPath = @"Xmls/Common/ExpTable";

    /// <summary>
    /// Last level seen for the local player. Later results above it count as a level-up, and
    /// GetMyUserLevel starts its search from here.
    /// </summary>
    private int _userLevel = 1;
    /// <summary>
    /// While this is true, the next local-player check records the level without announcing it.
    /// </summary>
    private bool isFirstCheck = true;

    private UIUserLevelUpBox _uiUserLevelUpBox = null;
    public event Action levelUpAction;
    
    /// <summary>
    /// Highest rank gained during the current GetUserLevel call, or 0 when none; it is reset
    /// together with _sb at the start of each call.
    /// </summary>
    private int _newRank = 0;
    StringBuilder _sb = new StringBuilder();

    public static ExpContainer Instance
    {
        get
        {
            if (null == instance)
            {
                instance = ScriptableObject.CreateInstance("ExpContainer") as ExpContainer;           
                instance.Load();
            }
            return instance;
        }
    }

    public override void Load()
    {
        LoadData(applicationPath, "rank");
    }

    public void GetMyPureExpInfo (out int pureCurExp, out int pureMaxExp)
    {
        int exp = PlayerBaseInformationManager.Instance != null ? PlayerBaseInformationManager.Instance.exp : 0; 
        this.GetPureExpInfo(exp, out pureCurExp, out pureMaxExp);
    }

    /// <summary>
    /// 유저 레밸 포함된 경험치를 실 레벨에 대한 경험치로 변환 시킨다.
    /// </summary>
    /// <param name="exp">경험치</param>
    /// <param name="pureCurExp">%에 대응하는 실 레밸 경험치</param>
    /// <param name="pureMaxExp">%에 대응하는 실 레벨의 MAX경험치</param>
    public void GetPureExpInfo(int exp, out int pureCurExp, out int pureMaxExp)
    {
        pureCurExp = 0;
        pureMaxExp = 0;

        int lv = GetUserLevel(exp);

        int nextLv = lv + 1;

        // Example with thresholds 2:100, 3:250, 4:450 and exp 300: lv is 3, so cur is 300-250=50
        // and max is 450-250=200.
        int prevLvExp = GetExp(lv - 1);
        int lvExp = GetExp(lv);
        int nextLvExp = GetExp(nextLv);

        // At the top level there is no next threshold, so both outputs get the width of the last
        // step and the bar shows full.
        if (nextLv > Constants.USERLEVEL_MAX)
        {
            pureCurExp = lvExp - prevLvExp;
            pureMaxExp = lvExp - prevLvExp;
        }
        else
        {
            pureCurExp = exp - lvExp;
            pureMaxExp = nextLvExp - lvExp;
        }
    }

    /// <summary>
    /// 유저 레밸 포함된 경험치를 실 레벨에 대한 경험치로 변환 시킨다.
    /// </summary>
    /// <param name="userLv">지정된 유저 레밸</param>
    /// <param name="exp">경험치</param>
    /// <param name="pureCurExp">%에 대응하는 실 레밸 경험치</param>
    /// <param name="pureMaxExp">%에 대응하는 실 레벨의 MAX경험치</param>
    public void GetPureExpInfo(int userLv, int exp, out int pureCurExp, out int pureMaxExp) {
        pureCurExp = 0;
        pureMaxExp = 0;

        // lv is used only to tell whether exp has already gone past userLv.
        int lv = GetUserLevel(exp);

        int nextLv = userLv + 1;

        int prevLvExp = GetExp(userLv - 1);
        int lvExp = GetExp(userLv);
        int nextLvExp = GetExp(nextLv);

        if (nextLv > Constants.USERLEVEL_MAX) {
            pureCurExp = lvExp - prevLvExp;
            pureMaxExp = lvExp - prevLvExp;
        }
        else {
            // If exp already reaches a level above userLv, the bar for userLv shows full. With the
            // table above, userLv 3 and exp 500 give 200 of 200.
            pureCurExp = (userLv < lv) ? nextLvExp - lvExp : exp - lvExp;
            pureMaxExp = nextLvExp - lvExp;
        }
    }

    public int GetMyUserLevel()
    {
        int exp = PlayerBaseInformationManager.Instance != null ? PlayerBaseInformationManager.Instance.exp : 0;
        // Starting at the remembered level skips ranks already passed.
        return GetMyUserLevel(exp, _userLevel);
    }

    public int GetMyUserLevel(int exp, int findStart = 2)
    {
        return GetUserLevel(true, exp, findStart);
    }

    public int GetUserLevel(int exp) 
    {
        // isMe is false, so this lookup never changes the stored level or shows the level-up box.
        return GetUserLevel(false, exp, 2);
    }

    public int GetUserLevel(bool isMe, int exp, int findStart = 2)
    {
        getCheckError();

        int result = 1;
        // Level 1 is the default result, so the scan begins at rank 2 at the earliest.
        int searchpos = (findStart >= 2) ? findStart : 2;

        int compareExp = 0;
        ExpElement element = null;
        bool isResult = false;

        _newRank = 0;
        _sb.Remove(0, _sb.Length);

        // Thresholds must rise with rank, because the scan stops at the first one not reached. A
        // rank missing from the table counts as threshold 0 and is always passed.
        while (searchpos <= Constants.USERLEVEL_MAX)
        { 
            isResult = Elements.TryGetValue(searchpos, out element);
            if (!isResult || element == null)
            {
                compareExp = 0;
            }
            else
            {
                compareExp = element.exp;
            }

            if (exp >= compareExp)
            {
                result = searchpos;
                // Each rank passed above the stored level raises it; after a multi-level jump,
                // _newRank holds the last rank reached.
                if (isMe && !isFirstCheck && result > _userLevel)
                {
                    int idx = 0;
                    _userLevel = result;
                    _newRank = result;
                    idx = 0;

                    // idx is the 1-based position in the slot-level list. If that list starts 5,
                    // 10, reaching 10 adds the message for slot 2, with one line per unlocked
                    // slot.
                    foreach (int lv in Constants.USERLEVEL_USE_ARTIFACTSLOT)
                    {
                        ++idx;
                        if (lv == _userLevel)
                        {
                            if (_sb.Length > 0) _sb.AppendLine();

                            _sb.AppendFormat(Localization.Get(LocalizationTag.UI_MENU_DESCRIPTION_CAN_ARTIFACT_SLOT), idx);
                            break;
                        }
                    }
                }

                ++searchpos;
            }
            else
            {
                // The first local-player check only records the level, so a level the player
                // already had is not announced as new.
                if (isMe && isFirstCheck)
                {
                    _userLevel = result;
                    isFirstCheck = false;
                }

                if (null == _uiUserLevelUpBox)
                {
                    _uiUserLevelUpBox = UnityEngine.Object.FindObjectOfType<UIUserLevelUpBox>();
                }
                
                // The event is raised only when the box is found and a new rank was reached.
                if (null != _uiUserLevelUpBox && _newRank > 0)
                {
                    _uiUserLevelUpBox.Show(_newRank, _sb.ToString());

                    if (null != levelUpAction)
                    {
                        levelUpAction();
                    }
                }
                
                return result;
            }
        }

        // The loop ends here only after passing every rank up to the max. It also ends here when
        // findStart is above the max, and then result stays 1.
        if (isMe && result == Constants.USERLEVEL_MAX)
        {
            _userLevel = result;
            if (isFirstCheck) isFirstCheck = false;
        }

        if (null == _uiUserLevelUpBox)
        {
            _uiUserLevelUpBox = UnityEngine.Object.FindObjectOfType<UIUserLevelUpBox>();
        }

        if (null != _uiUserLevelUpBox && _newRank > 0)
        {
            _uiUserLevelUpBox.Show(_newRank, _sb.ToString());

            if (null != levelUpAction)
            {
                levelUpAction();
            }
        }
        
        return result;
    }

    public int GetExp(int userLevel)
    {
        getCheckError();

        ExpElement element = null;
        bool result = Elements.TryGetValue(userLevel, out element);
        // A rank missing from the table reads as 0 experience.
        if (!result || element == null)
        {
            return 0;
        }
        return element.exp;
    }

    /// <summary>
    /// 레벨 체크를 다시 판별하게 한다.
    /// </summary>
    public void ResetCheckEnvironment()
    {
        // The next local-player check records the level silently again, so a level gained in the
        // meantime is not announced.
        this.isFirstCheck = true;
    }
}
