/*
 * Keeps a small pool of row objects cloned from template and reuses them as the panel scrolls, so
 * a long list needs only the visible lines plus two. If the object is inactive, initialize records
 * the request and OnEnable replays it. Otherwise a coroutine destroys old rows, builds the pool as
 * a circular linked list and lets the caller fill each row through the index callback. On every
 * panel clip move, WrapContent moves a row that leaves the wrap zone to the other end, and
 * ScrollUp or ScrollDown gives it the next or previous data index. _headItem and _tailItem hold
 * the lowest and highest indexes in the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UIScrollViewRecycle))]
[RequireComponent(typeof(UIDraggablePanelInitialize))]
public class UIScrollViewRecycleViewer : MonoBehaviour {
	/// <summary>
	/// Invoked after ForceUpdateAllItem has passed every pooled row to the index callback.
	/// </summary>
	public System.Action afterForceUpdateAllItemAction;
	public GameObject template;
	[HideInInspector]
	public bool onlyHorizonal = false;
	private UIPanel _uiPanel;
	private BetterList<Transform> _mChildren = new BetterList<Transform>();
	private List<RecycleItem> _items = new List<RecycleItem>();
	private System.Action<RecycleItem> _indexChangeAction = null;
	private UIScrollViewRecycle _uiScrollViewRecycle = null;
	private List<GameObject> _itemGameObj = null;
	private RecycleItem _headItem = null;
	private RecycleItem _tailItem = null;
	/// <summary>
	/// _itemCount is the data count, _makeCount the rows created, _realLineCount the lines all data
	/// needs, and _makeLineCount the lines the pool covers.
	/// </summary>
	private int _itemCount = 10;
	private int _makeCount = 0;
	private int _maxPerLine = 0;
	private int _makeLineCount = 1;
	private int _realLineCount = 1;
	[HideInInspector]
	public int viewLineCount = 1;
	[HideInInspector]
	public int itemSize = 100;
	[HideInInspector]
	public bool canScroll = true;
	private bool _needInit = false;

	/// <summary>
	/// Replays an initialize that arrived while inactive; specialFlag is not stored and falls back
	/// to false.
	/// </summary>
	private void OnEnable() {
		if(_needInit) {
			initialize(_itemCount, _maxPerLine, _indexChangeAction);
		}
	}

	void Start()
	{
		if(template == null)
			return;
		_uiPanel = GetComponent<UIPanel>();
		if(_uiPanel == null) {
			return;
		}
		_uiPanel.onClipMove = onMove;
	}

	/// <summary>
	/// Rebinds each pooled row to its current index without moving it.
	/// </summary>
	public void ForceUpdateAllItem() {
		if (_indexChangeAction != null) {
			foreach (RecycleItem v in _items) {
				_indexChangeAction (v);
			}
		}
		if (afterForceUpdateAllItemAction != null) {
			afterForceUpdateAllItemAction();
		}
	}

	/// <summary>
	/// Scrolling is on only when the data overflows the visible grid, unless specialFlag forces it:
	/// with 6 per line and 3 visible lines it scrolls above 18 items. Restarting the coroutine lets
	/// a newer call replace one still waiting on old rows.
	/// </summary>
	public virtual void initialize(int itemCount, int maxPerLine, System.Action<RecycleItem> indexChangeAction, bool specialFlag = false) {
		if(!this.gameObject.activeInHierarchy) {
			_needInit = true;
			_itemCount = itemCount;
			_maxPerLine = maxPerLine;
			_indexChangeAction = indexChangeAction;
			return;
		}
		if(_uiScrollViewRecycle == null) {
			_uiScrollViewRecycle = GetComponent<UIScrollViewRecycle>();
		}
		
		if(itemCount > viewLineCount * maxPerLine || specialFlag) {
			_uiScrollViewRecycle.enabled = true;
			canScroll = true;
		} else {
			_uiScrollViewRecycle.enabled = false;
			canScroll = false;
		}

		object[] args = {itemCount, maxPerLine, indexChangeAction};
		StopCoroutine("doInitialize");
		StartCoroutine("doInitialize", args);

		_needInit = false;
	}

	private IEnumerator doInitialize(object[] args) {
		// Detached so wrapping does not run on a half-built pool; it is reattached at the end.
		if (_uiPanel != null) {
			_uiPanel.onClipMove -= onMove;
		}
		int itemCount = int.Parse(args[0].ToString());
		int maxPerLine = int.Parse(args[1].ToString());
		System.Action<RecycleItem> indexChangeAction = (System.Action<RecycleItem>)args[2];

		if(_itemGameObj == null) {
			_itemGameObj = new List<GameObject>();
		} else if(_itemGameObj.Count > 0) {
			for(int i=0; i<_itemGameObj.Count; i++) {
				Destroy(_itemGameObj[i]);
			}
			
			// 오브젝트가 다 삭제될때까지 대기.
			yield return new WaitForEndOfFrame();
			
			_mChildren = new BetterList<Transform>();
			_items = new List<RecycleItem>();
			_itemGameObj = new List<GameObject>();
		}

		_itemCount = itemCount;
		// Ceiling division: 13 items at 6 per line give 2 + 1 = 3 lines.
		_realLineCount = itemCount / maxPerLine + (itemCount % maxPerLine > 0 ? 1 : 0);
		
		// 자릿수 목록.
		int digits = 0;
		// Counts decimal digits, at least one: 0 and 9 give 1, 10 gives 2.
		int checkValue = _itemCount;
		do {
			checkValue /= 10;
			digits++;
		} while(checkValue > 0);

		if(!onlyHorizonal) {
			// Two extra lines give room to wrap; with 6 per line, 3 visible lines and 100 items,
			// 30 rows are made across 5 lines.
			_makeCount = Mathf.Min(itemCount, maxPerLine * (viewLineCount + 2));
			_makeLineCount = _makeCount / maxPerLine + (_makeCount % maxPerLine > 0 ? 1 : 0);
		} else { // onlyHorizonal
			_makeCount = Mathf.Min(itemCount, viewLineCount + 2);
			_makeLineCount = 1;
		}

		RecycleItem prevItem = null;
		for(int i=0; i<_makeCount; i++) {
			GameObject gameobjectItem = NGUITools.AddChild(gameObject, template);
			RecycleItem item = new RecycleItem();
			item.target = gameobjectItem;
			item.setIndex(i);
			// Names are zero-padded to the digit count, e.g. row 7 of 120 becomes 007, so names
			// sort in index order.
			string numberString = i.ToString();
			int addZeroStringCount = digits - numberString.Length;
			for(int j=0; j<addZeroStringCount; j++) {
				numberString = "0" + numberString; // 문자열.
			}
			gameobjectItem.name = numberString;
			_items.Add(item);
			item.prev = prevItem;
			item.next = null;
			if(prevItem != null) {
				prevItem.next = item;
			}
			prevItem = item;
			_itemGameObj.Add(gameobjectItem);
		}

		// Closing the ring makes the last row the first row's prev, so the tail starts at index
		// _makeCount - 1.
		if(_items.Count > 0) {
			prevItem.next = _items[0];
			_items[0].prev = prevItem;
			_headItem = _items[0];
			_tailItem = (RecycleItem)_items[0].prev;
		}

		if(_uiPanel == null) {
			_uiPanel = gameObject.GetComponent<UIPanel>();
		}
		Transform uiPanelTransform = _uiPanel.transform;
		// WrapContent moves exactly these children, sorted vertically.
		for(int i=0; i<uiPanelTransform.childCount; i++) {
			_mChildren.Add(uiPanelTransform.GetChild(i));
		}
		_mChildren.Sort(UIGrid.SortVertical);

		_indexChangeAction = indexChangeAction;
		if(_indexChangeAction != null) {
			foreach(RecycleItem item in _items) {
				_indexChangeAction(item);
			}
		}

		UIGrid uiGrid = gameObject.GetComponent<UIGrid>();
		if(uiGrid != null) {
			uiGrid.Reposition();
		}

		if(_uiScrollViewRecycle != null) {
			if(itemCount > 0) {
				// Same ceiling division as _realLineCount, so the scroll bar reflects the full
				// list height.
				_uiScrollViewRecycle.lineCount = (itemCount / maxPerLine + (itemCount % maxPerLine == 0 ? 0 : 1));
				_uiScrollViewRecycle.CheckPosition();
			} else {
				_uiScrollViewRecycle.ResetScrollBar();
			}
		}

		if(_uiPanel != null) {
			_uiPanel.onClipMove += onMove;
		}
		WrapContent();
	}

	/// <summary>
	/// The wrap zone reaches half the pool's size on each side of the clip center. Vertically, with
	/// itemSize 100 and 5 pool lines, halfSize is 250: a row more than 250 below moves up 500 and
	/// takes a lower index, and a row more than 250 above moves down 500 and takes a higher one.
	/// Position checks keep rows between the first and last data line.
	/// </summary>
	public void WrapContent()
	{
		float halfSize = 0;
		Vector4 baseClipRegion = _uiPanel.baseClipRegion;
		if (!onlyHorizonal) {
			halfSize = itemSize * _makeLineCount * 0.5f;
			for (int i = 0, imax = _mChildren.size; i < imax; ++i) {
				Transform t = _mChildren[i];
				float distance = t.localPosition.y - _uiPanel.clipOffset.y - baseClipRegion.y;
				if (distance < -halfSize) {
					if(t.localPosition.y + (halfSize * 2.0f) <= 0.0f) {
						t.localPosition += new Vector3(0.0f, halfSize * 2.0f, 0.0f);

						ScrollDown();
					}
				}
				else if (distance > halfSize) {
					if(t.localPosition.y - (halfSize * 2.0f) >= -(itemSize * (_realLineCount - 1))) {
						if(_tailItem.index < _itemCount - 1) {
							t.localPosition -= new Vector3(0.0f, halfSize * 2.0f, 0.0f);

							ScrollUp();
						}
					}
				}
			}
		} else { // onlyHorizonal.
			// Horizontally, a row past the left edge moves right and takes the next index, and one
			// past the right edge moves left and takes the previous one, bounded by the tail and
			// head indexes.
			halfSize = itemSize * _makeCount * 0.5f;
			for (int i = 0, imax = _mChildren.size; i < imax; ++i) {
				Transform t = _mChildren[i];
				float distance = t.localPosition.x - _uiPanel.clipOffset.x - baseClipRegion.x;
				if (distance < -halfSize) {
					if(_tailItem.index < _itemCount - 1) {
						t.localPosition += new Vector3(halfSize * 2.0f, 0.0f, 0.0f);
						ScrollUp();
					}
				}
				else if (distance > halfSize) {
					if(_headItem.index > 0) {
						t.localPosition -= new Vector3(halfSize * 2.0f, 0.0f, 0.0f);
						ScrollDown();
					}
				}
			}
		}
	}

	private void onMove(UIPanel panel) {
		WrapContent();
	}
	
	/// <summary>
	/// Recycles the lowest-index row as the new highest: with indexes 0..29, the head row becomes
	/// 30 and head moves to the row holding 1.
	/// </summary>
	private void ScrollUp() {
		RecycleItem item = null; 
		_headItem.setIndex(_tailItem.index + 1);
		item = _headItem;
		_tailItem = _headItem;
		_headItem = (RecycleItem)_headItem.next;
		if (_indexChangeAction != null) {
			_indexChangeAction(item);
		}
	}

	/// <summary>
	/// Mirror of ScrollUp: the highest-index row takes the head index minus one and becomes the new
	/// head.
	/// </summary>
	private void ScrollDown() {
		RecycleItem item = null; 
		_tailItem.setIndex(_headItem.index - 1);
		item = _tailItem;
		_headItem = _tailItem;
		_tailItem = (RecycleItem)_tailItem.prev;
		if (_indexChangeAction != null) {
			_indexChangeAction(item);
		}
	}
}

/// <summary>
/// Link node of the pool's ring; doInitialize sets prev and next.
/// </summary>
public class RecycleBaseItem {
	public RecycleBaseItem prev = null;
	public RecycleBaseItem next = null;

	public RecycleBaseItem() {
		this.prev = null;
	}
}

public class RecycleItem : RecycleBaseItem {
	public int index = -1;
	public GameObject target = null;

	public RecycleItem() {
		index = -1;
		target = null;
	}

	/// <summary>
	/// Only a real change updates the row object's back-reference; the -1 start means the first
	/// call always does.
	/// </summary>
	public void setIndex(int index) {
		if(this.index != index) {
			this.index = index;

			if(target != null) {
				UIScrollViewRecycleViewerItem recycleItem = target.GetComponent<UIScrollViewRecycleViewerItem>();
				recycleItem.item = this;
			}
		}
	}
}
