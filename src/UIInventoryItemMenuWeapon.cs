/*
 * Weapon view of the item menu, filling the base class's hooks for a weapon item. initialze caches
 * the portrait's control and texture, setActive toggles the portrait, and setToolTip fills name,
 * description, attack, level and exp labels. setIcon loads the card texture for the item's index
 * and grade and sets every grade sprite to that grade.
 */
using UnityEngine;
using System.Text;

public class UIInventoryItemMenuWeapon : UIInventoryItemMenuBase {
    
    public GameObject portrait;
    public UILabel nameLabel;
    public UILabel descriptionLabel;
    public UILabel levelCurValueLabel;
    public UILabel levelMaxValueLabel;
    public UILabel expValueLabel;
    public UILabel atkValueLabel;

    public UISpriteChange[] gradeSpriteChanges;

    public string _unloadedTargetName;

    UIWeaponPortraitControl _portraitControl;
    UITexture _portraitTexture;
    
    protected override void initialze() {
        if (portrait != null) {
            _portraitControl = portrait.GetComponent<UIWeaponPortraitControl>();
            _portraitTexture = portrait.GetComponent<UITexture>();
        }
    }

    protected override void setActive(bool show) {
        NGUITools.SetActive(portrait, show);
    }

    protected override void setToolTip(InventoryGameItem item) {
        if (item == null) {
            return;
        }

        int exp = item.exp;

        int curLevel = 0; 
        int expMax = 0; 

        string retName = string.Empty;
        string retDescription = string.Empty;
        string retAttackString = string.Empty;

        // The helper supplies the name, description and attack text; the level and exp values come
        // from the containers below.
        CartonUnityHelper.GetItemTooltipString(item, out retName, out retDescription, out retAttackString);
        
        StringBuilder tooltip = new StringBuilder();
        tooltip.Append(retDescription);
        if (atkValueLabel != null) {
            atkValueLabel.text = retAttackString;
        }
        if (nameLabel != null) {
            nameLabel.text = retName;
        }
        if (levelCurValueLabel != null){
            curLevel = WeaponLevelupContainer.Instance != null ? WeaponLevelupContainer.Instance.GetLevel(exp) : 0;
            levelCurValueLabel.text = string.Format("LV.{0}", curLevel);
        }
        if (levelMaxValueLabel != null) {
            // curLevel is reused here to hold the level cap shown after the slash.
            curLevel = EquipStoreContainer.Instance != null ? EquipStoreContainer.Instance.getLevelupMax(item.currentType, item.grade) : 0;
            levelMaxValueLabel.text = string.Format("/ {0}", curLevel);
        }

        if (WeaponLevelupContainer.Instance != null) {
            // GetExpInfo overwrites curLevel and expMax; the exp label prints these two values, or
            // the level cap and 0 if the container is missing.
            WeaponLevelupContainer.Instance.GetExpInfo(item.currentType, item.grade, item.exp, out curLevel, out expMax);
        }
        if (expValueLabel != null) {
            expValueLabel.text = string.Format("{0} / {1}", CartonUnityHelper.SeperatedPointString(curLevel), CartonUnityHelper.SeperatedPointString(expMax));
        }

        if (descriptionLabel != null) {
            descriptionLabel.text = tooltip.ToString();
        }
        if (_portraitControl != null) {
            _portraitControl.Reset();
        }
    }

    protected override void setIcon(InventoryGameItem item) {
        if (_portraitTexture != null) {
            Texture2D image = null;
            if (item != null) {
                string imagename = ManagedAssetNames.getCardImageName(item.index, item.grade);
                // A null item or a failed lookup leaves image null, which clears the texture.
                image = ManagedAssetManager.getAsset(imagename) as Texture2D;
            }
            _portraitTexture.mainTexture = image;
        }
        if (gradeSpriteChanges != null && gradeSpriteChanges.Length > 0) {
            foreach (var change in gradeSpriteChanges) {
                // A null item resets the grade sprites to index 0.
                change.index = item != null ? item.grade : 0;
            }
        }
    }
}
