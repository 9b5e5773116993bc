/*
 * Fills an item icon's parts, skipping any part that is unassigned. The sprite is hidden when its
 * name is empty, and the grade becomes the sprite-change index. The IMAGEQUALITY overload passes
 * its enum number as the grade. The InventoryGameItem overload gets every field from
 * CheckUIEquipmentIconInformation, and for a weapon it replaces the amount with "Lv." and the
 * level computed from exp.
 */
using UnityEngine;

// An item's icon: image, grade, amount text, name.
public class UIEquipmentIcon : MonoBehaviour
{
	public UISprite iconSprite;
	public UISpriteChange gradeSpriteChange;
	public UILabel amountLabel;
	public UILabel nameLabel;

	public void UpdateIcon(UIAtlas atlas, string spriteName, int grade, string amountText, string nameText)
	{
		if (iconSprite != null)
		{
			// A null atlas keeps the one already set, so a call can change only the sprite.
			if (atlas != null)
			{
				iconSprite.atlas = atlas;
			}
			iconSprite.spriteName = spriteName;
			iconSprite.enabled = !string.IsNullOrEmpty(spriteName);
		}

		if (gradeSpriteChange != null)
		{
			gradeSpriteChange.index = grade;
		}

		if (amountLabel != null)
		{
			amountLabel.text = amountText;
		}

		if (nameLabel != null)
		{
			nameLabel.text = nameText;
		}
	}

	public void UpdateIcon(UIAtlas atlas, string spriteName, IMAGEQUALITY quality, string amountText, string nameText)
	{
		UpdateIcon(atlas, spriteName, (int)quality, amountText, nameText);
	}

	// an item of the player's: a weapon shows its level where others show their amount
	public void UpdateIcon(InventoryGameItem item)
	{
		UIAtlas atlas = null;
		string spriteName = string.Empty;
		int grade = 0;
		string amountText = string.Empty;
		string nameText = string.Empty;
		CartonUnityHelper.CheckUIEquipmentIconInformation(item, ref atlas, ref spriteName, ref grade, ref amountText, ref nameText);
		if (item != null && item.currentType == ItemType.weapon)
		{
			amountText = string.Format("Lv.{0}", WeaponLevelupContainer.Instance.GetLevel(item.exp));
		}
		UpdateIcon(atlas, spriteName, grade, amountText, nameText);
	}
}
