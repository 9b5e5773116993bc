/*
 * Chooses which item menu buttons to show for a display mode and item, and places the visible ones
 * in order. Each button that setActive turns on takes the next slot in specifiedLocalPositions, so
 * the order of calls sets the layout. Close always takes slot 0. In equip mode, when a weapon is
 * below max level, the order is close, sell, level-up, then equip in slot 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIInventoryItemMenuShowButton : MonoBehaviour {
    
    public Transform equipButtonTransform;
    public Transform unequipButtonTransform;
    public Transform sellButtonTransform;
    public Transform levelupButtonTransform;
    public Transform compoundButtonTransform;
    public Transform closeButtonTransform;
    public List<Vector3> specifiedLocalPositions = new List<Vector3>();
    /// <summary>
    /// Next free slot, reset to 0 at the start of every Show.
    /// </summary>
    int specifiedLocalPostionIndex;

    public void Show(UIInventoryItemMenu.showType showType, InventoryGameItem item) {
        specifiedLocalPostionIndex = 0;
        setActive(closeButtonTransform, true);

        switch (showType) {
            case UIInventoryItemMenu.showType.catalogue:
                setActive(sellButtonTransform, false);
                SetActiveLevelupCompoundButton(false, null);
                setActiveEquipUnEquipButton(false, null);
                break;
            case UIInventoryItemMenu.showType.unequip:
                setActive(sellButtonTransform, false);
                SetActiveLevelupCompoundButton(true, item);
                setActiveEquipUnEquipButton(true, item);
                break;
            case UIInventoryItemMenu.showType.equip:
                setActive(sellButtonTransform, true);
                SetActiveLevelupCompoundButton(false, item);
                setActiveEquipUnEquipButton(false, item);
                break;
            // Unknown modes show only the close button; other buttons keep their previous state.
            default:
                break;
        }
    }

    /// <summary>
    /// Only weapons and artifacts get an equip or unequip button, and the flag picks which one. Any
    /// other item, or null, hides both.
    /// </summary>
    void setActiveEquipUnEquipButton(bool unequip, InventoryGameItem item) {
        if (item != null) {
            if (item.currentType == ItemType.weapon || item.currentType == ItemType.artifact) {
                if (!unequip) {
                    setActive(equipButtonTransform, true);
                    setActive(unequipButtonTransform, false);
                }
                else {
                    setActive(equipButtonTransform, false);
                    setActive(unequipButtonTransform, true);
                }
                return;
            }
        }
        setActive(equipButtonTransform, false);
        setActive(unequipButtonTransform, false);
    }

    /// <summary>
    /// Only weapons get these buttons: below max level they show level-up; at max they show
    /// compound unless the unequip flag is set. If both containers are missing, both levels are 0,
    /// so the item counts as at max.
    /// </summary>
    void SetActiveLevelupCompoundButton(bool unequip, InventoryGameItem item) {
        if (item != null && item.currentType == ItemType.weapon) {
            int curExp = item.exp;
            int curLevel = WeaponLevelupContainer.Instance != null ? WeaponLevelupContainer.Instance.GetLevel(curExp) : 0;
            int maxLevel = EquipStoreContainer.Instance != null ? EquipStoreContainer.Instance.getLevelupMax(item.currentType, item.grade) : 0;
            if (curLevel >= maxLevel) {
                setActive(levelupButtonTransform, false);
                if (unequip) {
                    setActive(compoundButtonTransform, false);
                }
                else {
                    setActive(compoundButtonTransform, true);
                }
            }
            else {
                

                setActive(levelupButtonTransform, true);
                setActive(compoundButtonTransform, false);
            }
        } else {
            setActive(levelupButtonTransform, false);
            setActive(compoundButtonTransform, false);
        }
    }

    void setActive(Transform target, bool active) {
        if (target == null) {
            return;
        }
        NGUITools.SetActive(target.gameObject, active);
        // Hidden buttons take no slot, so the visible ones stay packed together.
        if (active) {
            setLocalPositionInList(target);
        }
    }

    void setLocalPositionInList(Transform target) {
        if (target != null)
        {
            // Once the list runs out, further buttons are placed at the origin.
            target.localPosition = (specifiedLocalPositions != null && specifiedLocalPostionIndex < specifiedLocalPositions.Count) ? specifiedLocalPositions[specifiedLocalPostionIndex] : Vector3.zero;
            specifiedLocalPostionIndex++;
        }
    }
}
