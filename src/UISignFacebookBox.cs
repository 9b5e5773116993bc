/*
 * Lets the player choose between two accounts and then loads the chosen one. Slot 0 is shown by
 * facebookItem; slot 1 by localItem, filled in Awake from the local player's data when empty. Show
 * clears the choice, gives each item this box as manager and refreshes both; SetSelected updates
 * the OK button and both items' selection marks. OK asks for confirmation with the account's rank
 * and name. Confirming sends a load_account request; declining reopens the box through Show.
 * Cancel, and CheckAndHide, pass control to the lobby's sign button handler and hide the box.
 */
using System.Text;
using UnityEngine;
using NetworkModule;

public class UISignFacebookBox : MonoBehaviour
{
    public UIPanel panel;
    public UIButton okButton;
    public UIButton cancelButton;
    public UISignFacebookItem facebookItem;
    public UISignFacebookItem localItem;
    /// <summary>
    /// Indexed like the items: 0 for facebookItem, 1 for localItem, matching the numbers passed to
    /// UpdateInformation.
    /// </summary>
    [HideInInspector]
    public UISignFbInfo[] infos = new UISignFbInfo[2];
    /// <summary>
    /// -1 means nothing chosen; SetSelected then disables OK.
    /// </summary>
    public int selected = -1;

    private LobbyScene _lobbyScene;
    private bool _isShow;
    private StringBuilder _targetSb;

    void Awake()
    {
        _lobbyScene = FindObjectOfType<LobbyScene>();

        if (okButton != null) {
            // Bound by method name string, so renaming OkButtonClick or CancelButtonClick silently
            // breaks the button.
            okButton.onClick.Add(new EventDelegate(this, "OkButtonClick"));
        }

        if (cancelButton != null) {
            cancelButton.onClick.Add(new EventDelegate(this, "CancelButtonClick"));
        }

        // Filled only when empty, so an entry assigned before Awake is kept.
        if (infos[1] == null)
        {
            UISignFbInfo info = new UISignFbInfo();
            info.userId = PlayerBaseInformationManager.Instance.USER_ID;
            info.userName = PlayerBaseInformationManager.Instance.USER_NAME;
            info.exp = PlayerBaseInformationManager.Instance.exp;
            info.cash = PlayerBaseInformationManager.Instance.cash;
            infos[1] = info;
        }
    }

    public bool IsShow()
    {
        return _isShow;
    }

    public void Show()
    {
        selected = -1;

        if (facebookItem != null) {
            if (facebookItem.manager == null) {
                facebookItem.manager = this;
            }
            facebookItem.UpdateInformation(0);
        }

        if (localItem != null) {
            if (localItem.manager == null) {
                localItem.manager = this;
            }
            localItem.UpdateInformation(1);
        }

        // Applying -1 here disables OK and clears both items' selection marks before the box
        // appears.
        SetSelected(selected);

        setShow(true);
    }

    public void SetSelected(int index)
    {
        selected = index;

        if (okButton != null) {
            CartonUnityHelper.SetButtonEnable(okButton.gameObject, selected >= 0);
        }

        if (facebookItem != null) {
            facebookItem.UpdateUISelectionState(selected);
        }

        if (localItem != null) {
            localItem.UpdateUISelectionState(selected);
        }
    }

    public void OkButtonClick()
    {
        if (selected < 0) {
            return;
        }

        // A null slot aborts without hiding, leaving the box open.
        UISignFbInfo selectedInfo = infos[selected];
        if (selectedInfo == null) {
            return;
        }

        setShow(false);

        if (_targetSb == null) {
            _targetSb = new StringBuilder();
        }

        // The builder is reused across clicks and cleared first, producing text such as "Rank 5.
        // Name" for the localized confirmation format.
        _targetSb.Remove(0, _targetSb.Length);
        _targetSb.Append("Rank ");
        _targetSb.Append(ExpContainer.Instance.GetUserLevel(selectedInfo.exp));
        _targetSb.Append(". ");
        _targetSb.Append(selectedInfo.userName);

        string msg = string.Format(Localization.Get(LocalizationTag.UI_SIGNFACEBOOK_CHECKMESSAGE), _targetSb);

        // OK runs sendDataLoadAccount; cancel runs Show, which reopens the box with the selection
        // cleared.
        UIMessageBox.showOkCanel(msg, Localization.Get(LocalizationTag.UI_MENU_OK), Localization.Get(LocalizationTag.UI_MENU_CANCEL),
            new UIMessageBox.buttonClick(sendDataLoadAccount), new UIMessageBox.buttonClick(Show));

        setShow(false);
    }

    void sendDataLoadAccount()
    {
        System.Collections.Generic.Dictionary<string,object> data
            = new System.Collections.Generic.Dictionary<string, object>();

        data.Add("id", FB.UserId);
        data.Add("token", FB.AccessToken);
        // Reads infos[selected] at confirm time; selected is still set because Show has not run in
        // between.
        data.Add("user", infos[selected].userId);
        StartCoroutine(NetworkManager.Instance.sendData(NetworkModule.PacketInfo.load_account, data));
    }

    public void CancelButtonClick()
    {
        // The lobby handler runs before the box hides.
        if (_lobbyScene != null) {
            _lobbyScene.SignFacebookButtonClick();
        }

        setShow(false);
    }

    public bool CheckAndHide()
    {
        if (!IsShow()) {
            return false;
        }

        CancelButtonClick();
        return true;
    }

    void setShow(bool show)
    {
        // _isShow is updated even when no panel is assigned, so IsShow still reflects the last
        // request.
        _isShow = show;

        if (panel == null) {
            return;
        }
        NGUITools.SetActive(panel.gameObject, _isShow);
    }
}
