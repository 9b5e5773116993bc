/*
 * Shows and sells the random lobby item. Start fetches the shop entry, prints its price and shows
 * the generic icon and texts. UpdateRandomLobbyItemInformation rolls one of four weighted
 * outcomes, stores it on PlayerStatusManager and shows that outcome. The buy button compares gold
 * with the price and, if there is enough, sends a buy request with the entry's index.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkModule;

public class UIRandomLobbyItem : MonoBehaviour
{
    public UISprite iconSprite;
    public UILabel priceLabel;

    public UILabel selectedItemNameLabel;
    public UILabel selectedItemDescriptionLabel;

    [HideInInspector]
    public static readonly ImageTag[] IMAGETAG_ICON = { ImageTag.ITEM_LOBBY_RANDOM_ATTACKPOTION,
                                                            ImageTag.ITEM_LOBBY_RANDOM_HPPOTION,
                                                            ImageTag.ITEM_LOBBY_RANDOM_COINBONUS,
                                                            ImageTag.ITEM_LOBBY_RANDOM_SCOREBONUS};

    ShopElement _element;

    ImageTag defaultImageTag = ImageTag.ITEM_LOBBY_RANDOM;
    LocalizationTag defaultNameLocalTag = LocalizationTag.UI_LOBBYITEM_DESCRIPTION_RANDOM_PART_0;
    LocalizationTag defaultDescLocalTag = LocalizationTag.UI_LOBBYITEM_DESCRIPTION_RANDOM_PART_1;

    LocalizationTag[] nameLocalTags = { LocalizationTag.UI_DESCRIPTION_ATTACKBONUS,
                                                            LocalizationTag.UI_DESCRIPTION_HPBONUS,
                                                            LocalizationTag.UI_DESCRIPTION_GOLDBONUS,
                                                            LocalizationTag.UI_DESCRIPTION_SCOREBONUS};

    LocalizationTag[] decriptionLocalTags = { LocalizationTag.UI_LOBBYITEM_DESCRIPTION_RANDOM_ATK,
                                                            LocalizationTag.UI_LOBBYITEM_DESCRIPTION_RANDOM_HP,
                                                            LocalizationTag.UI_LOBBYITEM_DESCRIPTION_RANDOM_GOLD,
                                                            LocalizationTag.UI_LOBBYITEM_DESCRIPTION_RANDOM_SCORE};

    /// <summary>
    /// These are the weights of the four outcomes on a 0 to 100 roll; they sum to 100.
    /// </summary>
    float[] percents = { 25f, 25f, 25f, 25f };

    private int _idx = -1;

    void Start()
    {
        _element = ShopContainer.Instance.GetElement(Constants.INDEX_SHOP_XML_BUY_RANDOMLOBBYITEM);

        setPriceLabel();

        SetInfo(_idx);
    }

    public void SetIcon(ImageTag imageTag)
    {
        if (iconSprite == null)
            return;

        CartonUnityHelper.ChangeIconImage(imageTag, iconSprite);
    }

    public void UpdateRandomLobbyItemInformation()
    {
        // Unity's float Random.Range includes both ends, so the roll lies in [0, 100].
        float result = Random.Range(0f, 100f);

        int i = 0;
        int j = 0;
        float min = 0f;
        float max = 0f;

        // Each pass moves the window up by one weight: min is the sum of the earlier weights and
        // max adds this one. A roll of 30 misses [0, 25] at i 0 and falls in (25, 50] at i 1, so
        // outcome 1 is chosen.
        for (; i < percents.Length; ++i)
        {
            j = i - 1;
            min = j < 0 ? 0f : min + percents[j];
            max = max + percents[i];

            // Only the first window includes its lower end, so a roll exactly on a boundary, such
            // as 25, goes to the lower outcome.
            if (i == 0 ? (result >= min && result <= max) : (result > min && result <= max))
                break;
        }

        // If no window matched, the last outcome is used, which keeps the index in range.
        if (i >= percents.Length)
            i = percents.Length - 1;

        PlayerStatusManager.Instance.randomLobbyItemIndex = i;
        SetInfo(i);
    }

    public void OnRandomLobbyItemButtonClick()
    {
        if (_element == null)
        {
            return;
        }

        int goldAfterBuy = PlayerBaseInformationManager.Instance.gold - _element.price_value;

        // When the price exceeds the player's gold, the add-gold prompt opens and no request is
        // sent. Gold is not changed locally here.
        if (goldAfterBuy < 0)
        {
            UIMessageBox.showAddGold();
            return;
        }

        Dictionary<string, object> data_dic = new Dictionary<string, object>();

        data_dic.Add("buy_index", _element.index);
        StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.buy_item, data_dic));
    }

    private void setPriceLabel()
    {
        if (priceLabel == null)
            return;

        // Shows 0 when no shop entry was found.
        priceLabel.text = CartonUnityHelper.SeperatedPointString(_element == null ? 0 : _element.price_value);
    }

    private void SetInfo(int index)
    {
        _idx = index;

        // An index outside the tables, such as the initial -1, shows the generic random item icon,
        // name and description.
        if (_idx < 0 || _idx >= IMAGETAG_ICON.Length)
        {
            SetIcon(defaultImageTag);
        }
        else
        {
            SetIcon(IMAGETAG_ICON[_idx]);
        }

        if (selectedItemNameLabel != null)
        {
            if (_idx < 0 || _idx >= nameLocalTags.Length)
            {
                selectedItemNameLabel.text = Localization.Get(defaultNameLocalTag);
            }
            else
            {
                selectedItemNameLabel.text = Localization.Get(nameLocalTags[_idx]);
            }
        }

        if (selectedItemDescriptionLabel != null)
        {
            if (_idx < 0 || _idx >= decriptionLocalTags.Length)
            {
                selectedItemDescriptionLabel.text = Localization.Get(defaultDescLocalTag);
            }
            else
            {
                selectedItemDescriptionLabel.text = Localization.Get(decriptionLocalTags[_idx]);
            }
        }
    }

    void OnEnable()
    {
        OnLocalize();
    }

    /// <summary>
    /// NGUI calls this on a language change; it reapplies the current outcome so its texts are
    /// localized again.
    /// </summary>
    void OnLocalize()
    {
        SetInfo(_idx);
    }
}
