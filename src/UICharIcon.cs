/*
 * Shows a character's icon and level label, and tints the icon to mark it as used. Each method
 * skips any unassigned UI reference it would touch.
 */
using UnityEngine;


public class UICharIcon : MonoBehaviour 
{
    //UI
    public UISprite charIconSprite;
    public UILabel charLvLabel;

    public void UpdateIcon(int id, int lv)
    {
        if (charIconSprite != null)
        {
            CartonUnityHelper.ChangeIconImage(string.Format(ImageManager.FORMAT_PREFIX_IMG_CHAR_ICON, id), charIconSprite);
        }

        if (charLvLabel != null)
        {
            charLvLabel.text = string.Format("Lv.{0}", lv.ToString());
        }
    }

    public void SetUsed(bool used)
    {
        if (charIconSprite == null)
        {
            return;
        }

        if (used)
        {
            // A mid-grey tint marks the icon as used, and white restores it.
            charIconSprite.color = new Color(0.5f, 0.5f, 0.5f);
        }
        else
        {
            charIconSprite.color = new Color(1, 1, 1);
        }
    }
}
