/*
 * Bundles what one message box needs: the box type, the message, the two button captions and a
 * callback per button, all set through the constructor.
 */
using UnityEngine;
using NetworkModule;

public class UIMessageBoxInformation
{
    public UIMessageBox.showType type = UIMessageBox.showType.none;
    public string message = string.Empty;
    public string okButton = string.Empty;
    public string cancelButton = string.Empty;

    public UIMessageBox.buttonClick okButtonClick = null;
    public UIMessageBox.buttonClick cancelButtonClick = null;

    public UIMessageBoxInformation(UIMessageBox.showType type, string message, string okButton, string cancelButton, UIMessageBox.buttonClick okButtonClick, UIMessageBox.buttonClick cancelButtonClick)
    {
        this.type = type;
        this.message = message;
        this.okButton = okButton;
        this.cancelButton = cancelButton;
        this.okButtonClick = okButtonClick;
        this.cancelButtonClick = cancelButtonClick;
    }

}
