/*
 * Each time the object is enabled, stops the background music and sets the label to a localized
 * string picked at random from a fixed tag list.
 */
using UnityEngine;
public class UIRandomGameTip : MonoBehaviour
{
    public UILabel gameTipLabel = null;
    LocalizationTag[] gameTipLocalTags = new LocalizationTag[]{
        LocalizationTag.GAMETIP_0,
        LocalizationTag.GAMETIP_1,
        LocalizationTag.GAMETIP_2,
        LocalizationTag.GAMETIP_3,
        LocalizationTag.GAMETIP_4,
        LocalizationTag.GAMETIP_5,
        LocalizationTag.GAMETIP_6,
        LocalizationTag.GAMETIP_7,
        LocalizationTag.GAMETIP_8,
        LocalizationTag.UI_MESSAGE_REWARDBYPOST,
    };

    void OnEnable()
    {
		CartonUnityHelper.StopBgm(false);

        if (gameTipLabel != null && gameTipLocalTags.Length > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // Length - 1 can be chosen.
            gameTipLabel.text = Localization.Get(gameTipLocalTags[UnityEngine.Random.Range(0, gameTipLocalTags.Length)]);
        }
    }
}
