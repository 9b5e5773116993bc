/*
 * Drives the title screen: on load it starts audio, player data and Google Play sign-in, shows a
 * terms panel to Korean-language players who have not agreed, then fades in a blinking start
 * widget. The start button logs in with stored credentials or, when they are missing or malformed,
 * wipes local data and asks for a user name to check with the server. Escape offers to quit unless
 * a loading screen or message box claims it first.
 */
using DG.Tweening;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using NetworkModule;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class StartScene : MonoBehaviour {
    public UISprite blackSprite;
    public UIWidget startWidget;
    public UILabel appBundleVersionLabel;
    public UILabel connectionStateLabel;
    public GameObject resetLocalDataButton;
    public GameObject userNameInputPanel;
    public GameObject termsAndConditionsPanel;
    private UIOption _uiOption;
    private bool _startWidgetFlag = false;

    public delegate void NetworkDelegate(Dictionary<string, object> recvData);

    private void Awake()
    {
        NGUITools.SetActive(resetLocalDataButton, false);

        // DOTween is initialized only if its runtime object does not exist yet, so coming back to
        // this scene does not initialize it twice.
        GameObject dotween = GameObject.Find("[DOTween]");
        if (dotween == null)
        {
            DOTween.Init().SetCapacity(100, 5);
        }

        PlayerStatusManager.Instance.LoadData();

        _uiOption = UIOption.FindObjectOfType<UIOption>();
        if (_uiOption != null)
        {
            _uiOption.Initialize();
        }
        if (blackSprite != null)
        {
            NGUITools.SetActive(blackSprite.gameObject, true);
        }
        BgmFileNames[] bgmClipNames = new BgmFileNames[] { BgmFileNames.start };
        CartonUnityHelper.MasterAudioCreatePlayList(BgmPlayListNames.startBGM, bgmClipNames);
        CartonUnityHelper.PlayBgm(BgmPlayListNames.startBGM);
    }

    private void Start()
    {
        initializeGooglePlay();

        // The label reads Ver. followed by version, versionCode and appVersion joined by dots.
        if (appBundleVersionLabel != null)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Ver. ");
            sb.Append(CurrentBundleVersion.version);
            sb.Append(".");
            sb.Append(CurrentBundleVersion.versionCode);
            sb.Append(".");
            sb.Append(PlayerBaseInformationManager.Instance.appVersion);
            appBundleVersionLabel.text = sb.ToString();
        }

        if (connectionStateLabel != null)
        {
            NGUITools.SetActive(connectionStateLabel.gameObject, false);
        }
        UILoading.Show();

        CartonGpgHelper.SignIn(true);

        bool agreeTermsAndConditions = PlayerStatusManager.Instance.getValue<bool>(PlayerStatusManager.PlayerStatus.termsAndConditionsOk);
        // Only Korean-language players see the terms panel; other players are marked as agreed and
        // go straight to StartUI.
        if (!agreeTermsAndConditions)
        {
            if (CartonUnityHelper.LanguageSetting().Equals(ApplyLocalization.Korean.ToString()) == true)
            {
                NGUITools.SetActive(termsAndConditionsPanel, true);
            }
            else
            {
                PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.termsAndConditionsOk, true);
                StartUI();
            }
        }
        else
        {
            StartUI();
        }
    }

    void initializeGooglePlay()
    {
        // Google Play Games is set up with a default configuration and made the active platform
        // before SignIn runs in Start.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Hides the terms panel and starts the black-screen fade that leads into the blinking start
    /// widget.
    /// </summary>
    public void StartUI()
    {
        NGUITools.SetActive(termsAndConditionsPanel, false);
        StartCoroutine("doHideBlackSprite");
    }

    public void WaitAndStartUI()
    {
        StartCoroutine("doWaitAndStartUI", 1f);
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) == true)
        {
            // The checks run in order and stop at the first true, so a shown loading screen keeps
            // the message boxes from being checked; the quit dialog opens only when all three
            // return false.
            if (UILoading.IsShow() != false
                || UIMessageBox.CheckAndHide() != false
                || UIMessageBoxIconAmount.CheckAndHide() != false)
            {
                return;
            }
            UIMessageBox.showOkCanel(Localization.Get(LocalizationTag.UI_MESSAGE_GAMEQUIT), Localization.Get(LocalizationTag.UI_MENU_OK), Localization.Get(LocalizationTag.UI_MENU_CANCEL), gameQuit, null);
        }
    }

    void gameQuit()
    {
        Application.Quit();
    }

    public void setConnectionStateLabelText(string value)
    {
        if (connectionStateLabel == null)
        {
            return;
        }
        NGUITools.SetActive(connectionStateLabel.gameObject, true);
        connectionStateLabel.text = value;
    }

    public void OnStartGameButtonClick()
    {
        PlayerBaseInformationManager.Instance.reset();

        if (UIButton.current != null)
        {
            NGUITools.SetActive(UIButton.current.gameObject, false);
        }

        int user_id = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.userId);
        string uniqueId = PlayerStatusManager.Instance.getValue<string>(PlayerStatusManager.PlayerStatus.uniqueId);
        string publicKey = PlayerStatusManager.Instance.getValue<string>(PlayerStatusManager.PlayerStatus.publicKey);

        int uniqueIdLength = 40;
        uniqueIdLength = 32;

        // Stored credentials count only with a nonzero user id and a uniqueId and publicKey of
        // exactly 32 characters each; anything else wipes local data and opens the name input.
        if (user_id == 0
            || string.IsNullOrEmpty(uniqueId) == true || uniqueId.Length != uniqueIdLength
            || string.IsNullOrEmpty(publicKey) == true || publicKey.Length != 32)
        {
            CartonUnityHelper.ResetLocalData();
            ShowInputPanel();
        }
        else
        {
            PlayerBaseInformationManager.Instance.USER_ID = user_id;

            Dictionary<string, object> sendData = new Dictionary<string, object>();
            if (sendData == null)
            {
                return;
            }

            // Login sends the user id and the uniqueId encrypted with publicKey as the key.
            sendData.Add("data", new object[] {
            user_id 
            , NetworkModule.AESEncryption.encryptStringByKey(uniqueId, publicKey)
        });

            StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.login, sendData));
        }
    }

    public void ShowInputPanel()
    {
        NGUITools.SetActive(userNameInputPanel, true);
    }

    public void OnUserNameSendButtonClick()
    {
        // The name comes from the object called UserName; if it is absent, USER_NAME keeps its
        // earlier value and is still checked.
        GameObject userNameInput = GameObject.Find("UserName");
        if (userNameInput != null)
        {
            PlayerBaseInformationManager.Instance.USER_NAME = userNameInput.GetComponent<UIInput>().label.text;
        }

        // A name of the wrong length sends nothing.
        if (false == CartonUnityHelper.IsCorrectUserNickNameLength(PlayerBaseInformationManager.Instance.USER_NAME))
        {
            return;
        }

        Dictionary<string, object> sendData = new Dictionary<string, object>();
        sendData.Add("user_name", PlayerBaseInformationManager.Instance.USER_NAME);

        StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.id_check, sendData));
    }

    public void AlertNetworkError()
    {
        // Retry and exit are handled by UIMessageBox's network error callbacks.
        UIMessageBox.showOkCanel("NetworkError", Localization.Get(LocalizationTag.UI_MENU_RETRY), Localization.Get(LocalizationTag.UI_MENU_END), UIMessageBox.networkErrorRetry, UIMessageBox.networkErrorExit);
    }

    public void OnNetworkErrorExitButton()
    {
        SceneManager.LoadScene(SceneNames.CARTONScene);
    }

    public void onStoreButtonClick()
    {
    }

    /// <summary>
    /// 로컬 데이터 초기화
    /// </summary>
    public void OnResetLocalDataButtonClick()
    {
        // LoadData runs right after deleteAllData and base information is reset, so the managers
        // are reloaded from the cleared store.
        PlayerStatusManager.Instance.deleteAllData();
        PlayerStatusManager.Instance.LoadData();
        PlayerBaseInformationManager.Instance.reset();
        UIMessageBox.showOk("Local data has been cleared.", Localization.Get(LocalizationTag.UI_MENU_OK));
    }

    /// <summary>
    /// Started by WaitAndStartUI with a one-second delay.
    /// </summary>
    private IEnumerator doWaitAndStartUI(float time)
    {
        yield return new WaitForSeconds(time);
        StartUI();
    }

    private IEnumerator doHideBlackSprite()
    {
        if (blackSprite == null)
        {
            yield break;
        }

        // Alpha follows the time left over one second, so 0.4 s left gives alpha 0.4; it is set to
        // 0 at the end because the last frame can leave a small positive value.
        blackSprite.alpha = 1f;
        float timeTick = 1f;
        float endTime = Time.time + timeTick;
        float passedTime = endTime - Time.time;
        while (passedTime > 0)
        {
            blackSprite.alpha = Mathf.Clamp01(passedTime / timeTick);
            yield return null;
            passedTime = endTime - Time.time;
        }
        blackSprite.alpha = 0f;
        // The blinking begins with _startWidgetFlag false, so its first leg fades out.
        StartCoroutine("doFadeStartWidget", _startWidgetFlag);
    }

    /// <summary>
    /// Each leg lasts one second, and fading in with 0.25 s left gives alpha 0.75; at the end the
    /// flag flips and the coroutine starts itself again in the other direction, so the widget
    /// blinks until the game object is deactivated or destroyed.
    /// </summary>
    private IEnumerator doFadeStartWidget(bool fadeIn)
    {
        if (startWidget == null)
        {
            yield break;
        }

        if (fadeIn == true)
        {
            startWidget.alpha = 0f;
        }
        else
        {
            startWidget.alpha = 1f;
        }
        float timeTick = 1f;
        float endTime = Time.time + timeTick;
        float passedTime = endTime - Time.time;
        while (passedTime > 0)
        {
            if (fadeIn == true)
            {
                startWidget.alpha = 1f - Mathf.Clamp01(passedTime / timeTick);
            }
            else
            {
                startWidget.alpha = Mathf.Clamp01(passedTime / timeTick);
            }
            yield return null;
            passedTime = endTime - Time.time;
        }
        if (fadeIn == true)
        {
            startWidget.alpha = 1f;
        }
        else
        {
            startWidget.alpha = 0f;
        }
        _startWidgetFlag = !_startWidgetFlag;
        StartCoroutine("doFadeStartWidget", _startWidgetFlag);
    }
}
