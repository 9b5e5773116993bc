/*
 * Shows a popup of received items. Show rebuilds the list manager's items from an untyped payload,
 * refreshes the list and activates every panel. OnOkButtonClick deactivates the panels. _isShow
 * records which state the panels were last put in, so CheckAndHide can close the popup and report
 * whether it was open.
 */
using UnityEngine;
public class UIReceiveItemBox : MonoBehaviour
{
    public UIPanel[] receiveItemPanels;
    public UIReceiveItemListManager uiReceiveItemListManager;
    bool _isShow = false;
    public bool IsShow()
    {
        return _isShow;
    }
    public void Show(object itemList)
    {
        if (uiReceiveItemListManager == null) { return; }
        uiReceiveItemListManager.Clear();
        // The payload is read as an object array of int arrays holding type, uid, index, grade and
        // amount. Any other shape is skipped, which leaves an empty list.
        if (itemList is object[])
        {
            object[] items = itemList as object[];
            foreach (object item in items)
            {
                if (item is int[])
                {
                    int[] itemInfo = item as int[];
                    ItemType itemType = (ItemType)itemInfo[0];
                    int itemUid = itemInfo[1];
                    int itemIndex = itemInfo[2];
                    int itemGrade = itemInfo[3];
                    int itemAmount = itemInfo[4];
                    // For the etc item with index 4, preApVal is subtracted from the amount. For
                    // example, 30 received with preApVal 10 is listed as 20.
                    if (itemType == ItemType.etc && itemIndex == 4)
                    {
                        itemAmount -= PlayerBaseInformationManager.Instance.preApVal;
                    }
                    if (uiReceiveItemListManager != null)
                    {
                        // The base item is null when no UIInventory instance exists.
                        InventoryBaseItem baseItem = UIInventory.Instance != null ? UIInventory.Instance.GetBaseItem(itemIndex) : null;
                        InventoryGameItem newItem = new InventoryGameItem(baseItem, itemType, itemUid, itemIndex, itemGrade, itemAmount);
                        uiReceiveItemListManager.Add(newItem);
                    }
                }
            }
        }
        uiReceiveItemListManager.Refresh();
        foreach (UIPanel receiveItemPanel in receiveItemPanels)
        {
            if (receiveItemPanel == null) { continue; }
            NGUITools.SetActive(receiveItemPanel.gameObject, true);
        }
        _isShow = true;
    }
    public void OnOkButtonClick()
    {
        foreach (UIPanel receiveItemPanel in receiveItemPanels)
        {
            if (receiveItemPanel == null) { continue; }
            NGUITools.SetActive(receiveItemPanel.gameObject, false);
        }
        _isShow = false;
    }
    public bool CheckAndHide()
    {
        if (!IsShow())
        {
            return false;
        }
        OnOkButtonClick();
        return true;
    }
}
