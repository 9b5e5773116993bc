/*
 * Fills an item tooltip. On the first show it instantiates the icon prefab under iconParent. On
 * each show it writes the item's name and description to the labels, and pushes icon data and
 * grade to the icon and the grade sprite.
 */
using UnityEngine;
using System.Text;

public class UIInventoryItemMenuCommon : UIInventoryItemMenuBase
{
	public GameObject iconPrefab;
	public GameObject iconParent;
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UISpriteChange gradeSpriteChange;

	private UIEquipmentIcon uiIcon;

	protected override void initialze()
	{
		GameObject iconObject = NGUITools.AddChild(iconParent, iconPrefab);
		if (iconObject != null)
		{
			uiIcon = iconObject.GetComponent<UIEquipmentIcon>();
		}
	}
	
	protected override void setToolTip(InventoryGameItem item)
	{
		// A null item leaves both labels with their previous text.
		if (item == null)
			return;

		string name = string.Empty;
		string description = string.Empty;
		string applyItem = string.Empty;
		CartonUnityHelper.GetItemTooltipString(item, out name, out description, out applyItem);
		
		StringBuilder sb = new StringBuilder();
		sb.Append(description);		
		
		if (nameLabel != null)
		{
			nameLabel.text = name;
		}

		if (descriptionLabel != null)
		{
			descriptionLabel.text = sb.ToString();
		}
	}
	
	protected override void setIcon(InventoryGameItem item)
	{
		UIAtlas uiAtlas = null;
		string spriteName = string.Empty;
		int grade = 0;
		string amountText = string.Empty;
		string nameText = string.Empty;
		// Unlike setToolTip, this runs even for a null item and passes it to the helper. The grade
		// read back also sets the grade sprite index.
		CartonUnityHelper.CheckUIEquipmentIconInformation(item, ref uiAtlas, ref spriteName, ref grade, ref amountText, ref nameText, false);

		if (uiIcon != null)
		{
			uiIcon.UpdateIcon(uiAtlas, spriteName, grade, amountText, nameText);
		}

		if (gradeSpriteChange != null)
		{
			gradeSpriteChange.index = grade;
		}
	}
}
