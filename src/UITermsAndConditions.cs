/*
 * Terms acceptance screen with two checkboxes. Each click toggles one flag and runs checkProc,
 * which shows the checkmarks. Once both are checked, checkProc stores the acceptance, saves it and
 * tells the StartScene to continue. After that _doneFlag locks both buttons. Start also loads the
 * terms and privacy texts into their lists, one paragraph per line.
 */
using UnityEngine;
using NetworkModule;

public class UITermsAndConditions : MonoBehaviour
{
    public UITextList termsAndConditionsTextList;
    public UITextList privacyPolicyTextList;
    public GameObject upperChecked;
    public GameObject lowerChecked;

    private bool _upperCheckedFlag;
    private bool _lowerCheckedFlag;
    private bool _doneFlag;

	// Use this for initialization
	void Start ()
    {
        // Runs first with both flags false, so both checkmarks start hidden.
        checkProc();
        loadTermsAndConditions();
	}

    void loadTermsAndConditions()
    {
        string[] paragraphs = null;

        if (termsAndConditionsTextList != null) {
            TextAsset xml = Resources.Load("Xmls/koKR_TermsAndConditions") as TextAsset;
            // CRLF is normalised before splitting so each line becomes one paragraph: "a\r\nb"
            // gives "a" and "b".
            paragraphs = xml.text.Replace("\r\n", "\n").Split('\n');

            // paragraphHistory is raised to the line count so the text list keeps every paragraph.
            termsAndConditionsTextList.paragraphHistory = paragraphs.Length;
            foreach (string txt in paragraphs) {
                termsAndConditionsTextList.Add(txt);
            }
        }

        if (privacyPolicyTextList != null) {
            TextAsset xml = Resources.Load("Xmls/koKR_PrivacyPolicy") as TextAsset;
            paragraphs = xml.text.Replace("\r\n", "\n").Split('\n');

            privacyPolicyTextList.paragraphHistory = paragraphs.Length;
            foreach (string txt in paragraphs) {
                privacyPolicyTextList.Add(txt);
            }
        }
    }

    void checkProc()
    {
        NGUITools.SetActive(upperChecked, _upperCheckedFlag);
        NGUITools.SetActive(lowerChecked, _lowerCheckedFlag);

        if (_upperCheckedFlag && _lowerCheckedFlag) {
            
            // Set before saving so any later click returns early and acceptance is stored only
            // once.
            _doneFlag = true;

            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.termsAndConditionsOk, true);
            PlayerStatusManager.Instance.SaveData();

            StartScene startScene = FindObjectOfType<StartScene>();
            if (startScene != null) {
                startScene.WaitAndStartUI();
            }
        }
    }

    public void OnUpperOkButtonClick()
    {
        if (_doneFlag) {
            return;
        }

        // A second click on the same box unchecks it.
        _upperCheckedFlag = !_upperCheckedFlag;
        checkProc();
    }

    public void OnLowerOkButtonClick()
    {
        if (_doneFlag) {
            return;
        }

        _lowerCheckedFlag = !_lowerCheckedFlag;
        checkProc();
    }
}
