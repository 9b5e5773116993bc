/*
 * Shows the item won from a random equipment draw and offers an immediate repeat draw. Show
 * records which shop entry produced the item, then updateButton lays out the buttons and updateUI
 * fills in the art and text. After that it reopens the panel and plays the open animation. Only
 * cash draws (entries 102/103 and 202/203) get a continue button beside OK, priced from the repeat
 * entry. _preShopIndex, _nextShopIndex and _nextShopElement carry state from Show to
 * OnContinueDrawButtonClick, which does nothing until an element has been set. CheckAndHide closes
 * the panel through OnOkButtonClick unless the open animation is still playing.
 */
using System.Collections.Generic;
using NetworkModule;
using UnityEngine;


public class UIShopRandomEquipResult : MonoBehaviour
{
    public UIPanelOpen panelOpen;

    public UITexture weaponPortraitTexture;
    public UISpriteChange weaponGradeSpriteChange;
    public UIEquipmentIcon equipmentIcon;
    public UILabel itemInfoLabel;

    public UILabel continueDrawPriceLabel;
    public Transform continueDrawButtonTransform;
    public Transform okButtonTransform;

    public UISprite whiteSprite;
    public Animation openAni;

    /// <summary>
    /// Button positions captured in Awake so updateButton can switch between the two-button and
    /// one-button layouts on every Show.
    /// </summary>
    private Vector3 leftBtnLocalPos;
    private Vector3 RightBtnLocalPos;
    private Vector3 oneBtnLocalPos;

    private bool _isShow;

    private int _preShopIndex;
    private int _nextShopIndex;
    private ShopElement _nextShopElement;


    void Awake()
    {
        // The positions come from the editor layout at startup, so moving the buttons later at
        // runtime is overwritten on the next Show.
        leftBtnLocalPos = (continueDrawButtonTransform != null) ? continueDrawButtonTransform.localPosition : Vector3.zero;
        RightBtnLocalPos = (okButtonTransform != null) ? okButtonTransform.localPosition : Vector3.zero;
        // The one-button position keeps the OK button's height but sets x to 0, for example (120,
        // -200) becomes (0, -200).
        oneBtnLocalPos = Vector3.zero;
        oneBtnLocalPos.y = RightBtnLocalPos.y;

        if (whiteSprite != null) {
            NGUITools.SetActive(whiteSprite.gameObject, true);
        }
    }


    public bool IsShow()
    {
        return _isShow;
    }

    /// <summary>
    /// Only these four entries count as cash draws; every other index hides the continue button.
    /// </summary>
    public bool IsCashDraw(int shopIndex)
    {
        switch (shopIndex)
        {
            case 102:
            case 103:
            case 202:
            case 203:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Maps a draw to the entry bought when drawing again: both 102 and 103 lead to 103, so
    /// repeated continues keep buying 103; -1 for any other index.
    /// </summary>
    int getContinueDrawShopIndex(int shopIndex)
    {
        switch (shopIndex)
        {
            case 102:
            case 103:
                return 103;
            case 202:
            case 203:
                return 203;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Maps a draw back to its base entry, whose price is shown struck through next to the repeat
    /// price.
    /// </summary>
    int getBaseShopIndex(int shopIndex)
    {
        switch (shopIndex)
        {
            case 102:
            case 103:
                return 102;
            case 202:
            case 203:
                return 202;
            default:
                return -1;
        }
    }

    public void Show(InventoryGameItem item, int shopIndex)
    {
        if (item == null) {
            return;
        }

        // Every shown result reports LuckyGuy achievement progress at 100.
        CartonGpgHelper.ReportProgress(GameAchievementType.LuckyGuy, 100f, false);

        // Stored before updateButton, which reads it to decide the layout and the repeat entry.
        _preShopIndex = shopIndex;

        updateButton();
        updateUI(item);

        // An already open panel is first toggled closed, so the following open call always runs
        // with doClose false and _isShow ends true.
        if (panelOpen != null && _isShow) {
            panelOpen.doClose = true;
            panelOpen.OnClick();
            _isShow = false;
        }

        if (panelOpen != null && !_isShow) {
            panelOpen.doClose = false;
            panelOpen.OnClick();
            _isShow = true;
        }

        // The open animation restarts for each result, and CheckAndHide refuses to close while it
        // plays.
        if (openAni != null) {
            openAni.Play();
        }
    }


    void updateButton()
    {
        if (IsCashDraw(_preShopIndex))
        {
            // Also caches the repeat element, which OnContinueDrawButtonClick later uses for the
            // funds check and the buy request.
            _nextShopIndex = getContinueDrawShopIndex(_preShopIndex);
            _nextShopElement = (ShopContainer.Instance != null) ? ShopContainer.Instance.GetElement(_nextShopIndex) : null;

            //LeftBtn draw, priceLabel
            if (continueDrawPriceLabel != null)
            {
                int baseShopPrice = 0;
                int nextShopPrice = 0;

                ShopElement baseShopElement = null;
                int baseShopIndex = getBaseShopIndex(_preShopIndex);

                // -1 from getBaseShopIndex skips the lookup, leaving the base price at 0.
                if (baseShopIndex > 0) {
                    baseShopElement = (ShopContainer.Instance != null) ? ShopContainer.Instance.GetElement(baseShopIndex) : null;
                }

                if (baseShopElement != null) {
                    baseShopPrice = baseShopElement.price_value;
                }

                if (_nextShopElement != null) {
                    nextShopPrice = _nextShopElement.price_value;
                }

                // The struck-through price is never below the real one: base 300 and next 270
                // shows 300 struck then 270; a missing base (0) with next 270 shows 270 twice.
                if (baseShopPrice < nextShopPrice) {
                    baseShopPrice = nextShopPrice;
                }

                // NGUI markup: [s]…[/s] strikes through, [808080] colours the old price grey and
                // [-] ends the colour.
                continueDrawPriceLabel.text = string.Format("[s][808080]{0}[-][/s] {1}", baseShopPrice, nextShopPrice);
            }

            // Restores the two-button layout captured in Awake.
            NGUITools.SetActive(continueDrawButtonTransform.gameObject, true);
            continueDrawButtonTransform.localPosition = leftBtnLocalPos;
            okButtonTransform.localPosition = RightBtnLocalPos;
        }
        else
        {
            // Hides the continue button and centres OK alone.
            NGUITools.SetActive(continueDrawButtonTransform.gameObject, false);
            okButtonTransform.localPosition = oneBtnLocalPos;
        }
    }

    void updateUI(InventoryGameItem item)
    {
        // Weapons show a card portrait and grade sprite; every other item type shows the equipment
        // icon instead, and each branch hides the other widget.
        switch (item.currentType)
        {
            case ItemType.weapon:
                if (weaponPortraitTexture != null) {
                    NGUITools.SetActive(weaponPortraitTexture.gameObject, true);

                    Texture2D portrait = null;
                    if (item != null) {
                        // The image path depends on both index and grade, so the same weapon can
                        // load different art per grade.
                        string imgPath = ManagedAssetNames.getCardImageName(item.index, item.grade);
                        portrait = ManagedAssetManager.getAsset(imgPath) as Texture2D;
                    }
                    weaponPortraitTexture.mainTexture = portrait;

                    if (weaponGradeSpriteChange != null) {
                        // Assigning index makes UISpriteChange reload the grade sprite, but only
                        // when the grade differs from the last one it loaded.
                        weaponGradeSpriteChange.index = item.grade;
                    }
                }
                if (equipmentIcon != null) {
                    NGUITools.SetActive(equipmentIcon.gameObject, false);
                }
                break;
            default:
                if (weaponPortraitTexture != null) {
                    NGUITools.SetActive(weaponPortraitTexture.gameObject, false);
                }
                if (equipmentIcon != null) {
                    NGUITools.SetActive(equipmentIcon.gameObject, true);

                    UIAtlas atlas = null;
                    string spriteName = string.Empty;
                    int grade = 0;
                    string amountText = string.Empty, nameText = string.Empty;

                    // The helper fills all five values by ref; any it leaves untouched keep the
                    // empty defaults above.
                    CartonUnityHelper.CheckUIEquipmentIconInformation(item, ref atlas, ref spriteName, ref grade
                        , ref amountText, ref nameText);

                    equipmentIcon.UpdateIcon(atlas, spriteName, grade, amountText, nameText);
                }
                break;
        }
  
        if (itemInfoLabel != null) {
            // The localized format receives grade as {0} and name as {1}, and is used for every
            // item type.
            itemInfoLabel.text = string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_GAIN_WEAPON_DESCRIPTION), item.grade, item.name);
        }
    }


    /// <summary>
    /// _isShow is cleared only when a panelOpen exists to close.
    /// </summary>
    public void OnOkButtonClick()
    {
        if (panelOpen != null) {
            panelOpen.doClose = true;
            panelOpen.OnClick();
            _isShow = false;
        }
    }

    /// <summary>
    /// The funds check uses the repeat entry's price. Gold prices compare against gold, and any
    /// other price type against cash. A shortfall opens the matching add-funds box and sends
    /// nothing: for example, a price of 270 cash with 250 cash calls showAddCash.
    /// </summary>
    public void OnContinueDrawButtonClick()
    {
        if (_nextShopElement == null) {
            return;
        }

        int money = 0;

        switch (_nextShopElement.price_type)
        {
            case PriceType.gold:
                money = PlayerBaseInformationManager.Instance.gold;
                if (money < _nextShopElement.price_value)
                {
                    UIMessageBox.showAddGold();
                    return;
                }
                break;
            default:
                money = PlayerBaseInformationManager.Instance.cash;
                if (money < _nextShopElement.price_value)
                {
                    UIMessageBox.showAddCash();
                    return;
                }
                break;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        if (data == null) {
            return;
        }

        // Only the entry index is sent under buy_index; the send runs as a coroutine on this
        // component.
        data.Add("buy_index", _nextShopElement.index);
        StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.buy_item, data));
    }

    /// <summary>
    /// Returns false when hidden. While the open animation plays it returns true without closing,
    /// so the caller still treats the input as handled.
    /// </summary>
    public bool CheckAndHide()
    {
        if (!IsShow()) {
            return false;
        }

        if (openAni != null && openAni.isPlaying) {
            return true;
        }

        OnOkButtonClick();
        return true;
    }
}
