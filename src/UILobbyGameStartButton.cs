/*
 * Draws one difficulty button on the game-ready panel and starts a game at that difficulty when
 * clicked. The ready panel calls UpdateUI with the chosen type and level. It switches between a
 * normal layout (lock, best score, multiplier notice) and a special layout (reward icons and AP
 * cost). Reward icons are created once, filled from the stage reward's random box, and ordered by
 * RandomBoxItemInfoComparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UILobbyGameStartButton : MonoBehaviour
{
    public GameObject itemIconPrefab = null;
    public GameObject itemIconParent = null;

    // 정보 보여줄 게임오브젝트 명
    public GameObject normalStageInfoGroup = null;
    public GameObject specialStageInfoGroup = null;

    // 정보 프리팹
    public GameObject stageLock = null;
    public UILabel stageLockNoticeLabel = null;

    public UILabel stageBestScoreValueLabel = null;

    public UILabel stageMultiplierNoticeLabel = null;

    public UILabel needApLabel = null;

    /// <summary>
    /// Set per button. It indexes the score, multiplier and special AP tables, and it is the
    /// difficulty sent on click.
    /// </summary>
    public StageDifficulty stageDiff = StageDifficulty.diff_1;

    private UILobbyGameReady _uiLobbyGameReady = null;

    private RandomBoxItemInfoComparer _randomBoxItemInfoComparer = null;
    private List<UIEquipmentIcon> _itemsIcons = null;
    private List<RandomBoxItemInfoElement> _randomBoxItems = null;
    private bool _isSpecialStage = false;
    /// <summary>
    /// This is the level whose reward icons are currently shown. It starts at -1, so the first
    /// special update always draws them.
    /// </summary>
    private int _itemIconStageLevel = -1;

    void Awake()
    {
        // Takes the first ready-panel component found in the scene; if there is none, clicks do
        // nothing.
        _uiLobbyGameReady = FindObjectOfType<UILobbyGameReady>();
    }

    /// <summary>
    /// NGUI sends OnClick to the button's object, so this private method runs on a tap and forwards
    /// this button's difficulty.
    /// </summary>
    private void OnClick()
    {
        if(_uiLobbyGameReady == null)
            return;

        _uiLobbyGameReady.startGameProc(stageDiff);
    }

    public void UpdateUI(StageType stageType, int stageLevel)
    {
        // Every type except special, free play included, uses the normal layout.
        switch (stageType)
        {
            default:
                _isSpecialStage = false;
                break;
            case StageType.special:
                _isSpecialStage = true;
                break;
        }

        NGUITools.SetActive(normalStageInfoGroup, !_isSpecialStage);
        NGUITools.SetActive(specialStageInfoGroup, _isSpecialStage);

        if(_isSpecialStage == false)
        {
            bool isLevelLocked = false;

            //자신의 최종 난이도가 해당 버튼의 스테이지 난이도보다 낮을 경우 단계 잠금
            if(PlayerBaseInformationManager.Instance.maxNormalStageDifficulty < (int)stageDiff)
            {
                // For example, a maximum of 1 locks every button whose difficulty value is 2 or
                // more.
                isLevelLocked = true;
            }

            if(stageLock != null)
            {
                NGUITools.SetActive(stageLock, isLevelLocked);

                // 한단계 전 난이도 확인하라는 문구
                if(stageLockNoticeLabel != null && isLevelLocked == true)
                {
                    stageLockNoticeLabel.text = string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_LOCKED_START), CartonUnityHelper.StageDifficultyString(stageDiff - 1));
                }
            }

            // 최고점
            if(stageBestScoreValueLabel != null)
            {
                int maxScore = 0;
                // Falls back to 0 when the manager or the score array is missing or too short for
                // this difficulty.
                if(PlayerBaseInformationManager.Instance != null && PlayerBaseInformationManager.Instance.maxScores != null && PlayerBaseInformationManager.Instance.maxScores.Length > (int)stageDiff)
                {
                    maxScore = PlayerBaseInformationManager.Instance.maxScores[(int)stageDiff];
                }

                stageBestScoreValueLabel.text = CartonUnityHelper.SeperatedPointString(maxScore);
            }

            // 몇배 놀이터 안내 문구
            if(stageMultiplierNoticeLabel != null)
            {
                string mutiplierStringFormat = string.Empty;
                // The notice appears only for a multiplier above 1; otherwise the label is
                // emptied, which clears text from an earlier update.
                if (Constants.MULTIPLIER_STAGE_NORMAL.Length > (int)stageDiff && Constants.MULTIPLIER_STAGE_NORMAL[(int)stageDiff] > 1)
                {
                    mutiplierStringFormat = string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_STAGE_MULTIPLIER), Constants.MULTIPLIER_STAGE_NORMAL[(int)stageDiff]);
                }

                stageMultiplierNoticeLabel.text = mutiplierStringFormat;
            }
        }
        else
        {
            // 스페셜 스테이지 레벨이 바뀌었을 때만 아이템 아이콘이 새로 그려지도록...
            if(_itemIconStageLevel != stageLevel)
            {
                // The level is recorded before the redraw because updateItemIcons looks up rewards
                // through this field.
                _itemIconStageLevel = stageLevel; // 표시한 스테이지레벨 적용.

                updateItemIcons(stageLevel);
            }

            // 스페셜 던전일 때ap 소모량 표시.
            if (needApLabel != null)
            {
                // This is the same per-difficulty AP cost that startGameProc checks against the
                // player's AP.
                needApLabel.text = Constants.COUNT_AP_STAGE_SPECIAL[(int)stageDiff].ToString();
            }
        }
    }

    private void initItemIcons()
    {
        // The list is created even when the parent or prefab is missing, so creation is tried only
        // once and later updates see an empty list.
        _itemsIcons = new List<UIEquipmentIcon>();

        if (itemIconParent != null && itemIconPrefab != null)
        {
            for (int i = 0; i < STAGE_REWARD_ITEMS_COUNT; ++i)
            {
                GameObject iconObj = NGUITools.AddChild(itemIconParent, itemIconPrefab);

                if (iconObj != null)
                {
                    // Icons are laid out 68 units apart at 0.65 scale, giving x = 0, 68 and 136
                    // for the three slots.
                    iconObj.transform.localPosition = new Vector3(ITEM_ICON_SIZE * i, 0f, 0f);
                    iconObj.transform.localScale = new Vector3(ITEM_ICON_SCALE, ITEM_ICON_SCALE, ITEM_ICON_SCALE);
                }

                _itemsIcons.Add(iconObj.GetComponent<UIEquipmentIcon>());
            }
        }
    }

    private void updateItemIcons(int stageLevel)
    {
        if (_itemsIcons == null)
        {
            initItemIcons();
        }

        // Every icon is blanked first, so if a lookup below fails, no icons from the previous
        // level remain.
        foreach (var icon in _itemsIcons)
        {
            if (icon == null)
                continue;
            icon.UpdateIcon(null, string.Empty, IMAGEQUALITY.NONE, string.Empty, string.Empty);
        }

        StageRewardElement stageRewardElement = StageRewardXml.GetStageReward(StageType.special, stageDiff, _itemIconStageLevel);

        if (stageRewardElement == null)
            return;

        RandomBoxItemElement rewardElement = RandomBoxItemXml.GetRandomBoxItem(stageRewardElement.reward_item);

        if (rewardElement == null)
            return;

        // The items are copied into a new list so that sorting leaves the random box element's own
        // collection in its order.
        _randomBoxItems = new List<RandomBoxItemInfoElement>(rewardElement.items);

        if (_randomBoxItemInfoComparer == null)
            _randomBoxItemInfoComparer = new RandomBoxItemInfoComparer();

        // The helper receives the level, the copied items and the comparer's
        // specificItemIndexList, which is the comparer's first sort key. The comparer and its list
        // are kept between calls.
        CartonUnityHelper.BossRaidStageSpecificItemIdx(stageLevel, _randomBoxItems, _randomBoxItemInfoComparer.specificItemIndexList);

        _randomBoxItems.Sort(_randomBoxItemInfoComparer);

        // Sorted items fill the slots in order, and slots past the item count are blanked; for
        // example, two rewards fill slots 0 and 1 and clear slot 2.
        for (int i = 0; i < _itemsIcons.Count; ++i)
        {
            if (_itemsIcons[i] == null)
                continue;

            if(i >= _randomBoxItems.Count)
            {
                _itemsIcons[i].UpdateIcon(null, string.Empty, IMAGEQUALITY.NONE, string.Empty, string.Empty);
            }
            else
            {
                RandomBoxItemInfoElement info = _randomBoxItems[i];

                // Each reward is wrapped as an inventory item so that the shared helper can derive
                // the atlas, sprite, quality, amount and name.
                InventoryGameItem item = new InventoryGameItem(UIInventory.Instance.GetBaseItem(info.item_index), info.type, 0, info.item_index, info.grade, info.count);

                UIAtlas atlas = null;
                string spriteName = string.Empty;
                IMAGEQUALITY quality = IMAGEQUALITY.NONE;
                string amountText = string.Empty;
                string nameText = string.Empty;

                CartonUnityHelper.CheckUIEquipmentIconInformation(item, ref atlas, ref spriteName, ref quality, ref amountText, ref nameText);

                _itemsIcons[i].UpdateIcon(atlas, spriteName, quality, amountText, nameText);
            }
        }
    }

    #region UI Constants
    // 스페셜 스테이지 아이템 아이콘들
    private const float ITEM_ICON_SIZE = 68f;
    private const float ITEM_ICON_SCALE = 0.65f;
    private const int STAGE_REWARD_ITEMS_COUNT = 3;
    #endregion
}

/// <summary>
/// Sorts reward entries for display, and each key is used only on a tie in the one before. The
/// order is: nulls last, then position in specificItemIndexList, then type ascending, then grade,
/// item index and count descending.
/// </summary>
public class RandomBoxItemInfoComparer : IComparer<RandomBoxItemInfoElement>
{
    /// <summary>
    /// An item later in this list sorts earlier, and any listed item sorts before every unlisted
    /// one.
    /// </summary>
    public List<int> specificItemIndexList = new List<int>();

    public int Compare(RandomBoxItemInfoElement left, RandomBoxItemInfoElement right)
    {
        return nullCompare(left, right);
    }

    private int nullCompare(RandomBoxItemInfoElement left, RandomBoxItemInfoElement right)
    {
        if (left == null && right == null)
            return 0;
        if (left != null && right == null)
            return -1;
        if (left == null && right != null)
            return 1;

        return specificIndexCompare(left, right);
    }

    private int specificIndexCompare(RandomBoxItemInfoElement left, RandomBoxItemInfoElement right)
    {
        // FindIndex returns -1 for an unlisted item. With the list [7, 9], items 9, 7 and an
        // unlisted 5 get 1, 0 and -1, and they sort in that order.
        int leftIndex = specificItemIndexList.FindIndex(idx => idx == left.item_index);
        int rightIndex = specificItemIndexList.FindIndex(idx => idx == right.item_index);

        if (leftIndex > rightIndex)
            return -1;
        if (leftIndex < rightIndex)
            return 1;

        return typeCompare(left, right);
    }

    private int typeCompare(RandomBoxItemInfoElement left, RandomBoxItemInfoElement right)
    {
        if (left.type < right.type)
            return -1;
        if (left.type > right.type)
            return 1;

        return gradeCompare(left, right);
    }

    private int gradeCompare(RandomBoxItemInfoElement left, RandomBoxItemInfoElement right)
    {
        if (left.grade > right.grade)
            return -1;
        if (left.grade < right.grade)
            return 1;

        return indexCompare(left, right);
    }

    private int indexCompare(RandomBoxItemInfoElement left, RandomBoxItemInfoElement right)
    {
        if (left.item_index > right.item_index)
            return -1;
        if (left.item_index < right.item_index)
            return 1;

        return amountCompare(left, right);
    }

    private int amountCompare(RandomBoxItemInfoElement left, RandomBoxItemInfoElement right)
    {
        if (left.count > right.count)
            return -1;
        if (left.count < right.count)
            return 1;

        // Fully equal entries come back in no guaranteed order, because List.Sort is not stable.
        return 0;
    }
}
