using UnityEngine;

// A day of the attendance board: its reward, and a stamp once the day is received (played on the day itself).
public class UIAttendanceBoardListItem : MonoBehaviour
{
	public UIEquipmentIcon equipmentIcon;
	public UILabel dayLabel;
	public GameObject stamp;
	public UIAttendanceBoardListBox manager;
	public int index = -1;
	public InventoryGameItem item = null;

	public void UpdateInformation()
	{
		// index is zero-based; index 0 shows as day 1.
		dayLabel.text = string.Format(Localization.Get(LocalizationTag.UI_ATTENDANCE_TITLE), index + 1);

		UIAtlas uiAtlas = null;
		string spriteName = string.Empty;
		int grade = 0;
		string nameText = string.Empty;
		string amountText = string.Empty;
		CartonUnityHelper.CheckUIEquipmentIconInformation(item, ref uiAtlas, ref spriteName, ref grade, ref amountText, ref nameText);
		equipmentIcon.UpdateIcon(uiAtlas, spriteName, grade, amountText, nameText);
	}

	// not received yet
	public void AnimationSetToStart()
	{
		NGUITools.SetActive(stamp, false);
	}

	// received
	public void AnimationSetToEnd()
	{
		NGUITools.SetActive(stamp, true);
	}

	// received today
	public void AnimationPlay()
	{
		// Same as AnimationSetToEnd: the stamp is shown at once.
		NGUITools.SetActive(stamp, true);
	}
}
