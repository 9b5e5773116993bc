/*
 * Shows a rewarded video ad when its button is pressed and, when the viewer watches to the end,
 * sends a process_ad packet to the server. Awake initializes the ad service and hooks up the
 * button. Each click first rechecks the per-player ad cap and ad readiness through
 * CheckButtonEnable, which also hides or shows the button to match. Only a Finished result
 * triggers the server call.
 */
using UnityEngine;
using NetworkModule;
using UnityEngine.Advertisements;

public class AdvertisementManager : MonoBehaviour
{
    
    public UIButton button;

    /// <summary>
    /// Last visibility applied to the button, so CheckButtonEnable toggles it only when the
    /// computed state changes.
    /// </summary>
    private bool _buttonEnable = false;
    
    private readonly string appID = "YOUR_UNITY_ADS_GAME_ID";
    private readonly string zoneID = "rewardedVideoZone";

    private void Awake()
    {

		if (Advertisement.isSupported)
		{
			Advertisement.Initialize(appID, false);
		}
		else
		{
            UpdateButtonEnable(false);
		}

        if (null != button)
        {
            button.onClick.Add(new EventDelegate(this, "AdvertisementClick"));
        }
    }

    public void AdvertisementClick()
    {
        if (false == CheckButtonEnable())
        {
            return;
        }

        if (Advertisement.IsReady(zoneID))
        {
			Advertisement.Show (zoneID, new ShowOptions {
				resultCallback =  result => {
                    // Skipped and Failed results give nothing; only Finished reaches
                    // AdvertisementSuccess.
                    if (result.ToString() == ShowResult.Finished.ToString())
                    {
                        AdvertisementSuccess();
                    }
				}});
		}
        else
        {
            UIMessageBox.showOk(Localization.Get(LocalizationTag.UI_MESSAGE_TRYAGAINLATER), Localization.Get(LocalizationTag.UI_MENU_OK), null);
        }
    }


    public bool CheckButtonEnable()
    {
        bool bRet = true;
        
        if ( PlayerBaseInformationManager.Instance.adCount >= Constants.COUNT_AD_MAX )
        {
            bRet = false;
        }  
        if (false == Advertisement.IsReady(zoneID))
        {
            bRet = false;
        }

        if ( bRet != _buttonEnable )
        {
            UpdateButtonEnable(bRet);
        }
        
        return bRet;
    }

    void AdvertisementSuccess()
    {
        StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.process_ad, null, true));
    }

    public void UpdateButtonEnable(bool enable)
    {
        if (null != button)
        {
            NGUITools.SetActive(button.gameObject, enable);
        }

        _buttonEnable = enable;
    }
}
