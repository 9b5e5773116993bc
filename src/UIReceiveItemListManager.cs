/*
 * Add collects items and skips null ones. They show once Refresh sizes the recycling scroll view
 * and repositions the grid. The view calls onIndexChanged to fill each visible row by index. Clear
 * empties the list without redrawing, so a Refresh has to follow it.
 */
using UnityEngine;
using System.Collections.Generic;

// The items of the received items box, one UIReceiveItemListItem each.
public class UIReceiveItemListManager : MonoBehaviour
{
	[HideInInspector]
	public List<InventoryGameItem> items = new List<InventoryGameItem>();
	private UIScrollViewRecycleViewer _uiScrollViewRecycleViewer = null;
	private UIGrid _uiGrid = null;

	public void Add(InventoryGameItem item)
	{
		if (item == null)
		{
			return;
		}
		// Duplicates are not checked, so the same item added twice shows twice.
		items.Add(item);
	}

	public void Clear()
	{
		items.Clear();
	}

	public void Refresh()
	{
		if (_uiScrollViewRecycleViewer == null)
		{
			_uiScrollViewRecycleViewer = GetComponent<UIScrollViewRecycleViewer>();
		}
		if (_uiScrollViewRecycleViewer != null)
		{
			_uiScrollViewRecycleViewer.initialize(items.Count, 4, onIndexChanged, false);
		}
		if (_uiGrid == null)
		{
			_uiGrid = GetComponent<UIGrid>();
		}
		if (_uiGrid != null)
		{
			_uiGrid.Reposition();
		}
	}

	private void onIndexChanged(RecycleItem item)
	{
		// A row whose index is past the list's end is left as it was.
		if (item.index >= items.Count)
		{
			return;
		}
		UIReceiveItemListItem target = item.target.GetComponent<UIReceiveItemListItem>();
		if (target == null)
		{
			return;
		}
		if (target.manager == null)
		{
			target.manager = this;
		}
		target.UpdateInformation(item.index);
	}
}
