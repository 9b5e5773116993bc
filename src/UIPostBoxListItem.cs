/*
 * Shows one post from the manager's list at its index: an item icon filled through
 * CartonUnityHelper, the localized text, and the days and hours left, or the no-limit text when
 * deleteTime is zero or less. A click hands only this post to the manager's Receive.
 */
using UnityEngine;
using System.Collections.Generic;

// A post of the post box: its item, its text (stringIndex, a LocalizationTag) and the time left; pressed, it is received.
public class UIPostBoxListItem : MonoBehaviour
{
	public UIEquipmentIcon equipmentIcon;
	public UILabel textLabel;
	public UILabel timeLabel;
	public UIPostBoxListManager manager;
	public int index = -1;

	public void UpdateInformation(int newIndex)
	{
		// The index is kept so OnClick can find the post again; newIndex must lie within
		// manager.items.
		index = newIndex;
		UIPostBoxInformation post = manager.items[newIndex];

		InventoryBaseItem baseItem = UIInventory.Instance != null ? UIInventory.Instance.GetBaseItem(post.item.index) : null;
		InventoryGameItem item = new InventoryGameItem(baseItem, post.item.currentType, post.item.uid, post.item.index, post.item.grade, post.item.amount);
		UIAtlas uiAtlas = null;
		string spriteName = string.Empty;
		int grade = 0;
		string amountText = string.Empty;
		string nameText = string.Empty;
		CartonUnityHelper.CheckUIEquipmentIconInformation(item, ref uiAtlas, ref spriteName, ref grade, ref amountText, ref nameText);
		equipmentIcon.UpdateIcon(uiAtlas, spriteName, grade, amountText, nameText);

		textLabel.text = Localization.Get((LocalizationTag)post.stringIndex);
		if (post.deleteTime <= 0)
		{
			timeLabel.text = Localization.Get(LocalizationTag.UI_MESSAGE_DATE_INFINITE);
		}
		else
		{
			// The seconds left are deleteTime minus the timestamp of UtcNow plus nine hours; for
			// example, 90000 seconds shows 1 day and 1 hour.
			System.TimeSpan left = System.TimeSpan.FromSeconds(post.deleteTime - CartonUnityHelper.ConvertToUnixTimeStampKorea(System.DateTime.UtcNow.AddHours(9)));
			timeLabel.text = string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_LIMITDATE), left.Days, left.Hours);
		}
	}

	void OnClick()
	{
		// Clicks do nothing before an index is set or once the index is past the manager's list.
		if (manager == null || index < 0 || index >= manager.items.Count) { return; }
		manager.Receive(new List<UIPostBoxInformation> { manager.items[index] });
	}
}
