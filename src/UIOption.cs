/*
 * Runs the options panel: Initialize loads saved settings from PlayerStatusManager into the UI
 * fields, applies them to player movement, audio volumes, language and burst widget placement, and
 * wires the sliders and popup lists to change handlers. The handlers update the UI fields and
 * apply each change live, but they persist nothing; KeepData writes the fields back to
 * PlayerStatusManager. Awake only hooks button clicks, so Initialize must run before the sliders,
 * popups and the playerMove and masterAudio references are ready. A language change, and the end
 * of Initialize, rebuild the account guidance label.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class UIOption : MonoBehaviour {
	#region UnityScene variables
	public UIButton openFacebookButton;
	public UIButton openTwitterButton;
	public UIButton tutorialButton;
	public UIButton creditsButton;
	public UISlider moveWeightSlider;
	public UILabel moveWeightLabel;
	public UILabel moveAniWeightLabel;
	public UISlider bgmVolumeSlider;
	public UISlider sfxVolumeSlider;
	public UIPopupList buttonPopupList;
	public UIPopupList languagePopupList;
	public UILabel buttonSelectionLabel;
	public UILabel languageSelectionLabel;
	public UILabel accountSaveGuidanceLabel;
	public UIButton useSuperBurstByDoubleTapButton;
	public GameObject useSuperBurstByDoubleTapCheck;
	#endregion

	#region UI Setting value 
	/// <summary>
	/// Slider position, not the move weight itself; the weight is derived from it wherever it is
	/// applied.
	/// </summary>
	public float moveWeightUI;
	public int buttonSelectionUI;
	/// <summary>
	/// Stays -1 until Initialize assigns an index.
	/// </summary>
	public int languageSelectionUI = -1;
	public float bgmVolumeUI;
	public float sfxVolumeUI;
	public Transform burstUILeftSideTransform;
	public Transform burstUIRightSideTransform;
	public Transform burstWidgetTransform;
	public bool useSuperBurstByDoubleTapUI;
	#endregion
	#region private variables
	private PlayerMove playerMove;
	private MasterAudio masterAudio;
	/// <summary>
	/// Move weight is _moveWeightMin + _moveWeightAdd * slider value, so a slider range of 0..1
	/// maps to 0.5..1.5; for example 0.3 gives 0.8.
	/// </summary>
	private float _moveWeightMin = 0.5f;
	private float _moveWeightAdd = 1.0f;
    /// <summary>
    /// Popup items built from buttonLocalTags; an item's index in this list is the value saved as
    /// buttonSelectionUI.
    /// </summary>
    private List<string> buttonStrings = new List<string>();
	private LocalizationTag[] buttonLocalTags = new LocalizationTag[]{
		LocalizationTag.UI_MENU_DESCRIPTION_BUTTON_LEFT,
		LocalizationTag.UI_MENU_DESCRIPTION_BUTTON_RIGHT};
	/// <summary>
	/// languageStrings holds display names and languageKeys holds Localization language keys in the
	/// same order, so one index names one language in both, and languageSelectionUI indexes both.
	/// </summary>
	private List<string> languageStrings = new List<string>();
	private List<string> languageKeys = new List<string>();
	/// <summary>
	/// Reused by UpdateAccountSaveGuidanceLabel so each refresh does not allocate a new builder.
	/// </summary>
	private StringBuilder _sb;
	#endregion

	/// <summary>
	/// Hooks click handlers by method name through NGUI EventDelegate; each button is optional and
	/// skipped when unassigned.
	/// </summary>
	private void Awake() {
		if(openFacebookButton != null) {
			openFacebookButton.onClick.Add(new EventDelegate(this, "OpenFaceBookButtonClick"));
		}
		if(openTwitterButton != null) {
			openTwitterButton.onClick.Add(new EventDelegate(this, "OpenTwitterButtonClick"));
		}
		if(tutorialButton != null) {
			tutorialButton.onClick.Add(new EventDelegate(this, "TutorialButtonClick"));
		}
		if(creditsButton != null) {
			creditsButton.onClick.Add(new EventDelegate(this, "CreditsButtonClick"));
		}
		if(useSuperBurstByDoubleTapButton != null) {
			useSuperBurstByDoubleTapButton.onClick.Add(new EventDelegate(this, "UseSuperBurstByDoubleTapButtonClick"));
		}
	}
	/// <summary>
	/// Every option is read first, because the slider, popup and burst widget steps below read
	/// these fields.
	/// </summary>
	public void Initialize() {
		moveWeightUI = PlayerStatusManager.Instance.getValue<float>(PlayerStatusManager.PlayerStatus.optionPlayerMoveWeightUI);
		bgmVolumeUI = PlayerStatusManager.Instance.getValue<float>(PlayerStatusManager.PlayerStatus.optionBgmVolumeUI);
		sfxVolumeUI = PlayerStatusManager.Instance.getValue<float>(PlayerStatusManager.PlayerStatus.optionSfxVolumeUI);
		buttonSelectionUI = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.optionButtonSelectionUI);
		languageSelectionUI = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.optionLanguageSelectionUI);
		useSuperBurstByDoubleTapUI = PlayerStatusManager.Instance.getValue<bool>(PlayerStatusManager.PlayerStatus.optionUseSuperBurstByDoubleTapUI);

		// SFX volume also drives NGUI's own UI sounds, alongside MasterAudio below.
		NGUITools.soundVolume = sfxVolumeUI;

		playerMove = FindObjectOfType<PlayerMove>();
		masterAudio = FindObjectOfType<MasterAudio>();

		if(moveWeightSlider != null) {
			// Clearing onChange before adding keeps repeated Initialize calls from stacking
			// duplicate handlers; the other sliders and popups do the same.
			moveWeightSlider.onChange.Clear();
			EventDelegate.Add(moveWeightSlider.onChange, OnChangeMoveWeight);
			moveWeightSlider.value = moveWeightUI;
		}
		if(playerMove != null) {
			// Applies the saved weight even when there is no slider; the formula must match
			// OnChangeMoveWeight.
			playerMove.moveWeight = _moveWeightMin + _moveWeightAdd*moveWeightUI;
		}

		if(bgmVolumeSlider != null) {
			bgmVolumeSlider.onChange.Clear();
			EventDelegate.Add(bgmVolumeSlider.onChange, OnChangeBgmVolume);
			bgmVolumeSlider.value = bgmVolumeUI;
		}
		if(masterAudio != null) {
			// BGM goes to the playlist volume, while SFX below goes to the master volume level.
			MasterAudio.PlaylistMasterVolume = bgmVolumeUI;
		}

		if(sfxVolumeSlider != null) {
			sfxVolumeSlider.onChange.Clear();
			EventDelegate.Add(sfxVolumeSlider.onChange, OnChangeSfxVolume);
			sfxVolumeSlider.value = sfxVolumeUI;
		}
		if(masterAudio != null) {
			MasterAudio.MasterVolumeLevel = sfxVolumeUI;
		}

		#region button control option
		// An out-of-range saved value falls back to 0, so indexing into buttonStrings and the
		// burst switch below only see 0 or 1.
		if(buttonSelectionUI < 0 || buttonSelectionUI >= buttonLocalTags.Length) {
			buttonSelectionUI = 0;
		}
		if(buttonPopupList != null) {
			buttonPopupList.onChange.Clear();
			if(buttonSelectionLabel != null) {
				EventDelegate.Add(buttonPopupList.onChange, buttonSelectionLabel.SetCurrentSelection);
			}
			EventDelegate.Add(buttonPopupList.onChange, OnChangeButtonPopupListSelection);
			// Items are the enum names of buttonLocalTags in tag order, so index 0 is the left tag
			// and 1 the right.
			foreach(var tag in buttonLocalTags) {
				buttonStrings.Add(tag.ToString());
			}
			buttonPopupList.items = buttonStrings;
			if(buttonSelectionUI >= 0 && buttonSelectionUI < buttonStrings.Count) {
				buttonPopupList.value = buttonStrings[buttonSelectionUI];	
			}
		}
		#endregion

		#region language option
		languageStrings.Add(Localization.Get(LocalizationTag.LANGUAGE.ToString(), ApplyLocalization.Korean.ToString()));
		languageStrings.Add(Localization.Get(LocalizationTag.LANGUAGE.ToString(), ApplyLocalization.English.ToString()));
		languageStrings.Add(Localization.Get(LocalizationTag.LANGUAGE.ToString(), ApplyLocalization.Japanese.ToString()));
		languageStrings.Add(Localization.Get(LocalizationTag.LANGUAGE.ToString(), ApplyLocalization.Chinese.ToString()));
		languageKeys.Add(ApplyLocalization.Korean.ToString());
		languageKeys.Add(ApplyLocalization.English.ToString());
		languageKeys.Add(ApplyLocalization.Japanese.ToString());
		languageKeys.Add(ApplyLocalization.Chinese.ToString());
		// The current language setting is looked up in languageKeys; this overwrites the saved
		// optionLanguageSelectionUI read above, and a language not in the list falls back to index
		// 0, the first key.
		var lang = CartonUnityHelper.LanguageSetting(false);
		languageSelectionUI = languageKeys.FindIndex(
				delegate (string x) {
                    bool result = true;
                    return x != null && x.Equals(lang) == result;
                });
		if(languageSelectionUI < 0) { languageSelectionUI = 0; }
		Localization.language = languageKeys[languageSelectionUI];
		if(languagePopupList != null) {
			languagePopupList.onChange.Clear();
			if(languageSelectionLabel != null) {
				EventDelegate.Add(languagePopupList.onChange, languageSelectionLabel.SetCurrentSelection);
			}
			EventDelegate.Add(languagePopupList.onChange, OnChangeLanguagePopupListSelection);
			// Display names are shown; a chosen name maps back to languageKeys by its index.
			languagePopupList.items = languageStrings;
			if(languageSelectionUI >= 0 && languageSelectionUI < languageStrings.Count) {
				languagePopupList.value = languageStrings[languageSelectionUI];	
			}
		}
		#endregion

		if(burstWidgetTransform != null) {
			// Case 1 moves the burst widget to the right-side anchor's local position and case 0
			// to the left one; the clamp above leaves no other case.
			switch(buttonSelectionUI) {
				case 1:
					if(burstUIRightSideTransform != null) {
						burstWidgetTransform.localPosition = burstUIRightSideTransform.localPosition;
					}
				break;
				case 0:
					if(burstUILeftSideTransform != null) {
						burstWidgetTransform.localPosition = burstUILeftSideTransform.localPosition;
					}
				break;
			}
		}

		// The check mark's visibility follows the saved double-tap flag.
		NGUITools.SetActive(useSuperBurstByDoubleTapCheck, useSuperBurstByDoubleTapUI);
		UpdateAccountSaveGuidanceLabel();
	}

	/// <summary>
	/// Reads the slider through UIProgressBar.current, which NGUI sets while it dispatches
	/// onChange; when it is null nothing changes. The label shows one decimal: a slider at 0.34
	/// gives weight 0.84, shown as "0.8".
	/// </summary>
	public void OnChangeMoveWeight() {
		if(UIProgressBar.current != null) {
			moveWeightUI = UIProgressBar.current.value;
			var moveWeight = _moveWeightMin + _moveWeightAdd*moveWeightUI;
			if(moveWeightLabel != null) {
				moveWeightLabel.text = string.Format("{0:0.0}", moveWeight);
			}
			if(playerMove != null) {
				playerMove.moveWeight = moveWeight;
			}
		}
	}

	public void OnChangeBgmVolume() {
		if(UIProgressBar.current != null) {
			bgmVolumeUI = UIProgressBar.current.value;
			if(masterAudio != null) {
				MasterAudio.PlaylistMasterVolume = bgmVolumeUI;
			}
		}
	}

	/// <summary>
	/// Also updates NGUI's UI sound volume, so UI sounds follow the same slider.
	/// </summary>
	public void OnChangeSfxVolume() {
		if(UIProgressBar.current != null) {
			sfxVolumeUI = UIProgressBar.current.value;
			if(masterAudio != null) {
				MasterAudio.MasterVolumeLevel = sfxVolumeUI;
			}
			NGUITools.soundVolume = sfxVolumeUI;
		}
	}

	/// <summary>
	/// Stores the index of the chosen item text; only buttonSelectionUI changes here, and the burst
	/// widget position is set in Initialize.
	/// </summary>
	public void OnChangeButtonPopupListSelection() {
		if(UIPopupList.current != null) {
			buttonSelectionUI = buttonStrings.FindIndex(delegate(string x) {return x != null && x.Equals(UIPopupList.current.value);});
		}
	}

	/// <summary>
	/// Maps the chosen display name back to its key by index, switches Localization at once, then
	/// refreshes text that is built in code.
	/// </summary>
	public void OnChangeLanguagePopupListSelection() {
		if(UIPopupList.current != null) {
			languageSelectionUI = languageStrings.FindIndex(delegate(string x) {return x != null && x.Equals(UIPopupList.current.value);});
			Localization.language = languageKeys[languageSelectionUI];
			localize();
		}
	}

	/// <summary>
	/// Builds an Android ACTION_SEND intent carrying plain text and starts it from Unity's current
	/// activity so the system can offer share targets; it needs the Android player's Java classes.
	/// </summary>
	public void ShareButtonClick() {
		var shareContents = new StringBuilder();
		shareContents.AppendLine("Test URL(Android):");
		shareContents.AppendLine("https://play.google.com/store/apps/details?id=com.kakao.talk");

		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), shareContents.ToString());

		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("startActivity", intentObject);
	}

	public void CreditsButtonClick() {
		// Reports the credits achievement at 100 percent progress.
		CartonGpgHelper.ReportProgress(GameAchievementType.Thanks, 100.0f, false);
	}

	/// <summary>
	/// Returns usedGoldToBuyLobbyItem to the gold balance before leaving. It then records that the
	/// lobby should load in its option state and that the tutorial should return to the lobby, and
	/// loads the tutorial scene.
	/// </summary>
	public void TutorialButtonClick() {
		PlayerBaseInformationManager.Instance.gold += PlayerStatusManager.Instance.usedGoldToBuyLobbyItem;
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.option);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.afterTutorialScene, SceneNames.Lobby);
		SceneManager.LoadScene(SceneNames.Tutorial);
	}

	public void OpenFaceBookButtonClick() {
		Application.OpenURL("https://m.facebook.com/examplestudio");
	}

	public void OpenTwitterButtonClick() {
		Application.OpenURL("https://mobile.twitter.com/example_studio");
	}

	/// <summary>
	/// Flips only the in-memory flag and the check mark; KeepData persists it.
	/// </summary>
	private void UseSuperBurstByDoubleTapButtonClick() {
		useSuperBurstByDoubleTapUI = !useSuperBurstByDoubleTapUI;
		NGUITools.SetActive(useSuperBurstByDoubleTapCheck, useSuperBurstByDoubleTapUI);
	}

	/// <summary>
	/// Persists the current UI values; UIPanelOpen calls this when it leaves the option or in-game
	/// pause panel.
	/// </summary>
	public void KeepData() {
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.optionPlayerMoveWeightUI, moveWeightUI);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.optionBgmVolumeUI, bgmVolumeUI);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.optionSfxVolumeUI, sfxVolumeUI);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.optionButtonSelectionUI, buttonSelectionUI);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.optionLanguageSelectionUI, languageSelectionUI);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.optionUseSuperBurstByDoubleTapUI, useSuperBurstByDoubleTapUI);
	}

	/// <summary>
	/// Starts with the linked-account message wrapped in an NGUI color tag and closing [-] when the
	/// stored facebookLinkedUserId equals the current USER_ID, or the unlinked message otherwise. A
	/// blank line and the guidance text follow.
	/// </summary>
	public void UpdateAccountSaveGuidanceLabel() {
		if(accountSaveGuidanceLabel == null) {
			return;
		}
		if(_sb == null)  {
			_sb = new StringBuilder();
		}
		// Empties the reused builder so earlier text is not kept.
		_sb.Remove(0, _sb.Length);
		var facebookLinkedUserId = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.facebookLinkedUserId);
		if(facebookLinkedUserId == PlayerBaseInformationManager.Instance.USER_ID) {
			_sb.Append("[00FF00]");
			_sb.Append(Localization.Get(LocalizationTag.UI_MESSAGE_FACEBOOKLINKEDACCOUNT));
			_sb.Append("[-]");
		} else {
			_sb.Append(Localization.Get(LocalizationTag.UI_MESSAGE_FACEBOOKUNLINKEDACCOUNT));
		}
		_sb.Append("\n");
		_sb.Append("\n");
		_sb.Append(Localization.Get(LocalizationTag.UI_OPTION_ACCOUNTSAVEGUIDANCE));
		accountSaveGuidanceLabel.text = _sb.ToString();
	}

	/// <summary>
	/// Called after a language switch so label text built in code picks up the new language.
	/// </summary>
	private void localize() {
		UpdateAccountSaveGuidanceLabel();
	}
}
