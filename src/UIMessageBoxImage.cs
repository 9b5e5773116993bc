/*
 * Shows a message box whose body is a texture instead of text, using one scene instance set in
 * Awake and cleared in OnDestroy. The static show methods do nothing without that instance;
 * otherwise they set the box type and call ShowMessageBox. ShowMessageBox puts the texture on
 * messageTex, sizes it to its pixels and calls the base version with empty message text.
 * CheckAndHide closes an open box by triggering cancel for ok/cancel boxes and ok for the rest.
 */
using UnityEngine;

public class UIMessageBoxImage : UIMessageBox {
	private static UIMessageBoxImage instance;
	
	public UITexture messageTex;

	void Awake()
	{
		instance = FindObjectOfType<UIMessageBoxImage>();
	}

	void OnDestroy()
	{
		instance = null;
	}

	public static new bool IsShow()
	{
		if (instance == null) return false;
		return instance.checkShow();
	}
	
	public static void showOk(Texture2D tex2d, string okButton, buttonClick okButtonClick)
	{
		if (instance == null) return;
		instance.type = UIMessageBox.showType.ok;
		instance.ShowMessageBox(tex2d, okButton, string.Empty, okButtonClick, null);
	}

	public static void showOkCanel(Texture2D tex2d, string okButton, string cancelButton, buttonClick okButtonClick, buttonClick cancelButtonClick = null)
	{
		if (instance == null) return;
		instance.type = UIMessageBox.showType.okCancel;
		instance.ShowMessageBox(tex2d, okButton, cancelButton, okButtonClick, cancelButtonClick);
	}

	public void ShowMessageBox(Texture2D tex2d, string okButton, string cancelButton, buttonClick okButtonClick, buttonClick cancelButtonClick)
	{
		if (messageTex != null)
		{
			messageTex.mainTexture = tex2d;
            messageTex.MakePixelPerfect();
		}
		ShowMessageBox(string.Empty, okButton, cancelButton, okButtonClick, cancelButtonClick, showType.none);
	}

	public static new bool CheckAndHide()
	{
		if (instance == null)
			return false;
		if (IsShow() == false)
			return false;

		switch (instance.type)
		{
			case UIMessageBox.showType.okCancel:
				instance.onCancelButtonClick();
				break;

			case UIMessageBox.showType.ok:
			default:
				instance.onOkButtonClick();
				break;
		}
		
		return true;
	}
}
