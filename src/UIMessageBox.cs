using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene-wide message box. Requests queue in informations and show one at a time; the head entry is
/// the one on screen.
/// </summary>
public class UIMessageBox : MonoBehaviour 
{
	public delegate void buttonClick();
	private static UIMessageBox instance;
	
	public int okTypeWidth = 180;
	public int okCancelTypeWidth = 360;

	public UIPanel messageBoxPanel;
	public UILabel messageLabel;
	public UILabel okButtonLabel;
	public UILabel cancelButtonLabel;
	public UIGroupAutoResizing buttonGroup;
	public UISprite okButtonSprite;
	public UISprite cancelButtonSprite;

	public buttonClick okButtonClick = null;
	public buttonClick cancelButtonClick = null;

	public enum showType
	{
		none,
		ok,
		okCancel
	}
	public showType type;

	public List<UIMessageBoxInformation> informations = new List<UIMessageBoxInformation>();

	void Awake()
	{
		// Any object of this type or of a subclass can match, so which box the static calls drive
		// depends on what is in the scene.
		instance = FindObjectOfType(typeof(UIMessageBox)) as UIMessageBox;
	}

	void OnDestroy()
	{
		instance = null;
	}

	public static bool IsShow()
	{
		if (instance == null) return false;
		return instance.checkShow();
	}

	public static void showOk(string message, string okButton, buttonClick okButtonClick = null)
	{
		// With no box in the scene the request is dropped, not queued.
		if (instance == null) return;
		instance.informations.Add(new UIMessageBoxInformation(showType.ok, message, okButton, string.Empty, okButtonClick, null));
		instance.ShowMessageBox();
	}

	public static void showOkCanel(string message, string okButton, string cancelButton, buttonClick okButtonClick, buttonClick cancelButtonClick = null)
	{
		if (instance == null) return;
		instance.informations.Add(new UIMessageBoxInformation(showType.okCancel, message, okButton, cancelButton, okButtonClick, cancelButtonClick));
		instance.ShowMessageBox();
	}

	public bool checkShow()
	{
		if (messageBoxPanel == null) return false;
		return NGUITools.GetActive(messageBoxPanel.gameObject);
	}

	public void ShowMessageBox()
	{
		// While a box is visible the request only waits in the queue; it opens when the current
		// one is dismissed.
		if (informations.Count > 0 && checkShow() == false)
			ShowMessageBox(informations[0].message, informations[0].okButton, informations[0].cancelButton, informations[0].okButtonClick, informations[0].cancelButtonClick, informations[0].type);
	}

	public void ShowMessageBox(string message, string okButton, string cancelButton, buttonClick okButtonClick, buttonClick cancelButtonClick, showType type = showType.none)
	{
		int buttonGroupAreaWidth = 0;

		// showType.none keeps the type set earlier, which is how subclasses choose the layout
		// before calling.
		if ((int)type != (int)showType.none)
			this.type = type;

		switch (this.type)
		{
			case showType.okCancel:
				NGUITools.SetActive(okButtonSprite.gameObject, true);
				NGUITools.SetActive(cancelButtonSprite.gameObject, true);

				buttonGroupAreaWidth = okCancelTypeWidth;
				break;
			case showType.ok:
			default:
				NGUITools.SetActive(okButtonSprite.gameObject, true);
				NGUITools.SetActive(cancelButtonSprite.gameObject, false);

				buttonGroupAreaWidth = okTypeWidth;
				break;
		}
		if (buttonGroup != null)
		{
			buttonGroup.targets.Clear();
			if (okButtonSprite != null && okButtonSprite.gameObject.activeSelf)
				buttonGroup.targets.Add(okButtonSprite);
			if (cancelButtonSprite != null && cancelButtonSprite.gameObject.activeSelf)
				buttonGroup.targets.Add(cancelButtonSprite);

			// One column per visible button, e.g. okCancel lays two buttons across 360.
			buttonGroup.horizonalCount = buttonGroup.targets.Count;
			buttonGroup.areaWidth = buttonGroupAreaWidth;
			buttonGroup.Apply();
		}

		if (messageLabel != null)
		{
			messageLabel.text = message;
		}
		if (okButtonLabel != null)
		{
			okButtonLabel.text = okButton;
		}
		if (cancelButtonLabel != null)
		{
			cancelButtonLabel.text = cancelButton;
		}

		this.okButtonClick = okButtonClick;
		this.cancelButtonClick = cancelButtonClick;

		// messageBoxPanel has no null check here and must be assigned.
		NGUITools.SetActive(messageBoxPanel.gameObject, true);
	}
	
	public void onOkButtonClick()
	{
		// Hide first so the ShowMessageBox below sees the panel inactive and opens the next queued
		// entry. A box queued by the callback shows at once, and the later call then does nothing.
		hide();

		// Subclass boxes never add to the queue, so the list may be empty.
		if (informations.Count > 0)
			informations.RemoveAt(0);

		// The fields still hold the dismissed box's callbacks after its entry is removed.
		if (okButtonClick != null) okButtonClick();
		ShowMessageBox();
	}
	
	public void onCancelButtonClick()
	{
		hide();

		if (informations.Count > 0)
			informations.RemoveAt(0);

		if (cancelButtonClick != null) cancelButtonClick();
		ShowMessageBox();
	}

	public static void networkErrorRetry()
	{
		NetworkModule.NetworkManager.Instance.retrySendData();
	}

	public static void networkErrorExit()
	{
		Time.timeScale = 1f;
		SceneManager.LoadScene(SceneNames.CARTONScene);
	}

	public static void networkDisconnectMaintenance()
	{
		Application.OpenURL("https://social.example/game_news");

		Application.Quit();
	}

	public static void networkDisconnectClientUpdate()
	{
		Application.OpenURL("market://details?id=com.example.game");

		Application.Quit();
	}

	public static void showAddCash()
	{
		showOkCanel(Localization.Get(LocalizationTag.SERVER_MESSAGE_20004),
			Localization.Get(LocalizationTag.UI_MENU_YES),
			Localization.Get(LocalizationTag.UI_MENU_CANCEL),
			delegate
			{
				LobbyScene scene = FindObjectOfType<LobbyScene>();
				if (scene != null && scene.panelOpenAddCash != null)
				{
					scene.panelOpenAddCash.OnClick();
				}
			},
			null);
	}

	public static void showAddGold()
	{
		showOkCanel(Localization.Get(LocalizationTag.SERVER_MESSAGE_20000),
			Localization.Get(LocalizationTag.UI_MENU_YES),
			Localization.Get(LocalizationTag.UI_MENU_CANCEL),
			delegate
			{
				LobbyScene scene = FindObjectOfType<LobbyScene>();
				if (scene != null && scene.panelOpenAddGold != null)
				{
					scene.panelOpenAddGold.OnClick();
				}
			},
			null);
	}

	public static void showAddInvenSlot()
	{
		showOk(Localization.Get(LocalizationTag.UI_MESSAGE_NOTENOUGHINVENTORY),
			Localization.Get(LocalizationTag.UI_MENU_OK),
			null);
	}

	public static bool CheckAndHide()
	{
		if (instance == null)
			return false;
		if (IsShow() == false)
			return false;

		// Dismiss as a back action would: okCancel counts as Cancel, anything else as OK. Returns
		// true only if a box was closed.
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

	private void hide()
	{
		NGUITools.SetActive(messageBoxPanel.gameObject, false);
	}
}
