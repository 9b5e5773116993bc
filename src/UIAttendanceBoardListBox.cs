/*
 * Builds a 15-cell attendance board on first Show and marks the days up to the current one.
 * initialize clones the prefab into a grid five cells wide and fills each cell with the reward
 * from AttendanceEventXml. It then sets the cell animations from day. Show reveals the panel,
 * updates the title with day, and either plays today's cell animation or jumps it to the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIAttendanceBoardListBox : MonoBehaviour
{
	public GameObject prefab;
	public GameObject prefabParent;
	public UIPanel attendanceBoardListPanel;
	public UILabel titleLabel;
	
	public int day; //출석일

	//출석일 표시 UI
	private int needCount = 15;
	private int countPerLine = 5;
	private Vector2 startPos = new Vector2(-220, 190);
	/// <summary>
	/// Offset between cells: each column moves 110 right and each row moves 160 down from startPos.
	/// </summary>
	private Vector2 step = new Vector2(110, -160);
	
	private bool _initializeFlag = false;
	private List <UIAttendanceBoardListItem> _items = new List<UIAttendanceBoardListItem> (); 

	void initialize()
	{
		if (prefab == null || prefabParent == null) return;
		
		AttendanceEventXml.Check();
		var eventItem = AttendanceEventXml.GetList();

		AttendanceElement item = null;
		UIAttendanceBoardListItem ui = null;
		for (int i = 0; i < needCount ; i++) {

			GameObject go = NGUITools.AddChild(prefabParent, prefab);
			if (go == null) continue;
			// Row-major layout: cell 7 is at column 2, row 1, so x = -220 + 220 = 0 and y = 190 -
			// 160 = 30.
			go.transform.localPosition = new Vector3 (startPos.x + step.x * (i % countPerLine), startPos.y + step.y * (i / countPerLine),0);

			ui = go.GetComponent<UIAttendanceBoardListItem>();
			if (ui == null) continue;

			if( ui.manager == null )
			{
				ui.manager = this;
			}

			ui.index = i;
			// Cells past the end of the event list stay on the board but get no reward and are
			// left out of _items.
			if (i >= eventItem.Count) continue;

			item = eventItem[i];
			InventoryBaseItem baseItem = UIInventory.Instance != null ? UIInventory.Instance.GetBaseItem(item.item_index) : null;
			ui.item = new InventoryGameItem(baseItem, item.item_type, 0, item.item_index, item.item_grade, item.item_count);
			ui.UpdateInformation();
			
			_items.Add(ui);
		}

		if (day > needCount) {
			// Wraps day into 1..15: day 16 becomes 1 and day 30 becomes 15.
			day = (day - 1) % needCount + 1;
		}
		foreach (var dayItem in _items) {
			if (dayItem == null) continue;
			// Earlier days are set to their finished frame; today and later days are reset to the
			// start frame.
			if(dayItem.index >= day - 1) {
				dayItem.AnimationSetToStart();
			} else {
				dayItem.AnimationSetToEnd();
			}
		}

		_initializeFlag = true;
	}

	public bool IsShow()
	{
		if( attendanceBoardListPanel == null ) return false;
		return NGUITools.GetActive( attendanceBoardListPanel.gameObject );
	}

	public void Show( bool playAni = false)
	{
		if( !_initializeFlag )
		{
			initialize();
		}


		// Initialization happens even if the panel is already visible, but the label and animation
		// are only updated when it is being opened.
		if( IsShow() ) return;
		OnLocalize();
		
		if( attendanceBoardListPanel != null ) 
		{
			NGUITools.SetActive( attendanceBoardListPanel.gameObject, true );
		}
		
		// Cell index day-1 is today's cell.
		int i = _items.FindIndex (x => x != null && x.index == day -1);
		if (i >= 0) {
			if (playAni) {
				_items [i].AnimationPlay ();
			} else {
				_items [i].AnimationSetToEnd ();
			}
		}
	}
	
	public void Hide()
	{
		if (attendanceBoardListPanel != null) 
		{
			NGUITools.SetActive( attendanceBoardListPanel.gameObject, false );
		}
	}

	public bool CheckAndHide()
	{
		if(  !IsShow() ) return false; 
		Hide();
		return true;
	}

	void OnLocalize()
	{
		updateLabel();
	}
	private void updateLabel() 
	{
		if( titleLabel != null )
		{
			titleLabel.text = string.Format( Localization.Get( LocalizationTag.UI_ATTENDANCE_TITLE ), day );
		}
	}
}
