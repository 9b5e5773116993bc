/*
 * Holds a boss raid's display data: a localized name tag, background and landmark image tags, and
 * the top and bottom colors of the name gradient.
 */
using UnityEngine;

public class UIBossRaidUIInfo
{
    public LocalizationTag nameLocalTag;
    public ImageTag backgroundImageTag;
    public ImageTag landmarkImageTag;
    public Color32 nameGradientTopColor;
    public Color32 nameGradientBottomColor;

    /// <summary>
    /// Leaves every field at its default, to be assigned afterwards.
    /// </summary>
    public UIBossRaidUIInfo()
    {

    }

    public UIBossRaidUIInfo(LocalizationTag nameLocalTag, ImageTag backgroundImageTag, ImageTag landmarkImageTag, Color32 nameGradientTopColor, Color32 nameGradientBottomColor)
    {
        this.nameLocalTag = nameLocalTag;
        this.backgroundImageTag = backgroundImageTag;
        this.landmarkImageTag = landmarkImageTag;
        this.nameGradientTopColor = nameGradientTopColor;
        this.nameGradientBottomColor = nameGradientBottomColor;
    }
}
