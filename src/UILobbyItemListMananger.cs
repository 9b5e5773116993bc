/*
 * Builds the lobby item list at startup, one item per parent object, and keeps a description label
 * matched to the selected slot. Each item gets its slot index, owned count, icon, price and
 * purchased check state. The index is the parent's position in the list. That same position is the
 * key into the owned-count dictionary, the icon and price tables, and the purchased flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILobbyItemListMananger : MonoBehaviour
{
    public GameObject prefab;

    public List<GameObject> parents = new List<GameObject>();

    public UILabel selectedItemDescriptionLabel;

    /// <summary>
    /// Prices by slot index; a slot past the end gets price 0.
    /// </summary>
    int[] prices = { 2000, 2000, 1000, 2000, 1000 };

    [HideInInspector]
    public static readonly ImageTag[,] IMAGETAG_ICON = { {ImageTag.img_Lobby_BurningSoulIcon_mono, ImageTag.ITEM_LOBBY_BURNINGSOUL},
                                                            {ImageTag.img_Lobby_SuperChargeIcon_mono,ImageTag.ITEM_LOBBY_SUPERCHARGE},
                                                            {ImageTag.img_Lobby_MaxPowerIcon_mono,ImageTag.ITEM_LOBBY_MAXPOWER},
                                                            {ImageTag.img_Lobby_ShieldIcon_mono,ImageTag.ITEM_LOBBY_SHIELD},
                                                            {ImageTag.img_Lobby_SuperBurstCapsuleIcon_mono,ImageTag.ITEM_LOBBY_SUPERBURSTCAPSULE}};

    LocalizationTag[] decriptionLocalTags = { LocalizationTag.UI_LOBBYITEM_DESCRIPTION_BURNINGSOUL,
                                                            LocalizationTag.UI_LOBBYITEM_DESCRIPTION_SUPERCHARGE,
                                                            LocalizationTag.UI_LOBBYITEM_DESCRIPTION_MAXPOWER,
                                                            LocalizationTag.UI_LOBBYITEM_DESCRIPTION_SHIELD,
                                                            LocalizationTag.UI_LOBBYITEM_DESCRIPTION_MAGNET};
    LocalizationTag defaultDescLocalTag = LocalizationTag.UI_READY_LOBBYITEM_DESCRIPTION_DEFAULT;

    private int _idx = -1;

    void Start()
    {
        if (prefab == null)
            return;

        UILobbyItemListItem item = null;

        for (int i = 0; i < parents.Count; ++i)
        {
            if (parents[i] == null)
                continue;

            GameObject itemObject = NGUITools.AddChild(parents[i], prefab);

            if (itemObject == null)
                continue;

            item = itemObject.GetComponent<UILobbyItemListItem>();

            if (item == null)
                continue;

            // An item that already has a manager keeps it.
            if (item.manager == null)
                item.manager = this;

            item.index = i;

            int itemCount = 0;

            // A slot with no entry in the dictionary leaves itemCount at 0, so that item shows a
            // count of 0.
            PlayerBaseInformationManager.Instance.lobbyItem.TryGetValue(item.index, out itemCount);

            item.SetCount(itemCount);

            ImageTag icon = ImageTag.none;
            if (i < IMAGETAG_ICON.Length)
            {
                icon = IMAGETAG_ICON[i, 1];
            }

            item.SetIcon(icon);

            int price = 0;
            if (i < prices.Length)
            {
                price = prices[i];
            }

            item.SetPrice(price);

            item.SetCheck(PlayerStatusManager.Instance.purchasedLobbyItems[i], true);
        }

        SetSelectedItemInfo(_idx);
    }

    public void SetSelectedItemInfo(int index)
    {
        _idx = index;

        if (selectedItemDescriptionLabel != null)
        {
            // Any out-of-range index, including the initial -1, shows the default description.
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
    /// NGUI sends OnLocalize when the language changes, and reapplying the stored index rewrites
    /// the description in the new language. OnEnable does the same when the list becomes active.
    /// </summary>
    void OnLocalize()
    {
        SetSelectedItemInfo(_idx);
    }
}
