/*
 * Holds the reward entries and feeds them to a recycling scroll view. Add builds entries, Refresh
 * sizes the recycler at six items per line and repositions the grid, and the recycler calls
 * onIndexChanged whenever a pooled row object gets a new index. OpenAll raises a public flag while
 * forcing every pooled row to refresh, and marks every entry open right after that refresh through
 * a temporary callback. It then plays the queued skip animations while scrolling is switched off.
 * Disabling clears the queue, stops the coroutine and restores scrolling from the viewer's
 * canScroll.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRewardItemListManager : MonoBehaviour {
	[HideInInspector]
	public bool openAllButtonClickFlag = false;
	/// <summary>
	/// Indexed by the recycler's item index; onIndexChanged ignores any index at or past Count.
	/// </summary>
	public List<RewardItemInformation> items = new List<RewardItemInformation> ();
	private UIScrollViewRecycleViewer _uiScrollViewRecycleViewer = null;
	private UIScrollViewRecycle _uiScrollViewRecycle = null;
	private UIGrid _uiGrid = null;
	private bool initializeFlag = false;
	
	[HideInInspector]
	public Queue<Animation> skipButtonClickAnimationQueue = new Queue<Animation>();

	/// <summary>
	/// Appends an unopened entry; without a UIInventory instance the item is built with a null base
	/// item. Call Refresh afterwards so the recycler sees the new count.
	/// </summary>
	public void Add(ItemType type, int uid, int index, int grade, int count) {
		if (items == null) {
			return;
		}
		RewardItemInformation reward = new RewardItemInformation ();
		InventoryBaseItem baseItem = UIInventory.Instance != null ? UIInventory.Instance.GetBaseItem(index) : null;
		reward.item = new InventoryGameItem(baseItem, type, uid, index, grade, count);
		reward.open = false;
		items.Add (reward);
	}

	public void Clear() {
		if (items != null) {
			items.Clear();
		}
	}

	/// <summary>
	/// Component lookups are cached on first use. initialize receives items.Count with 6 per line,
	/// so 13 entries make 3 lines. initializeFlag lets OnEnable reposition the grid only after the
	/// first Refresh.
	/// </summary>
	public void Refresh() {
		if(_uiScrollViewRecycleViewer == null) {
			_uiScrollViewRecycleViewer = this.GetComponent<UIScrollViewRecycleViewer>();
		}
		if(_uiScrollViewRecycle == null) {
			_uiScrollViewRecycle = this.GetComponent<UIScrollViewRecycle>();
		}
		if(_uiScrollViewRecycleViewer != null) {
			_uiScrollViewRecycleViewer.initialize(items.Count, 6, onIndexChanged, false);
		}
		if(_uiGrid == null) {
			_uiGrid = this.GetComponent<UIGrid>();
		}
		if(_uiGrid != null) {
			_uiGrid.Reposition();
		}
		initializeFlag = true;
	}

	/// <summary>
	/// Recycler callback for a pooled row: it assigns this manager to the row once, then hands the
	/// row its data index.
	/// </summary>
	private void onIndexChanged(RecycleItem item) {
		if (items == null || item.index >= items.Count) {
			return;
		}
		UIRewardItem currentTarget = item.target.GetComponent<UIRewardItem>();
		if (currentTarget == null) {
			return;
		}
		if (currentTarget.manager == null) {
			currentTarget.manager = this;
		}
		currentTarget.UpdateInformation (item.index);
	}
	
	/// <summary>
	/// The flag is true only while ForceUpdateAllItem runs, so rows refreshed in that pass can see
	/// it. setFlagAllItemOpen is attached for this call only, so entries are marked open after
	/// every row has been refreshed.
	/// </summary>
	public void OpenAll() {
		openAllButtonClickFlag = true;
		if(_uiScrollViewRecycleViewer != null) {
			_uiScrollViewRecycleViewer.afterForceUpdateAllItemAction += setFlagAllItemOpen;
			_uiScrollViewRecycleViewer.ForceUpdateAllItem();
			_uiScrollViewRecycleViewer.afterForceUpdateAllItemAction -= setFlagAllItemOpen;
		}
		openAllButtonClickFlag = false;

		// UIScrollBar (HorizontalScrollBar, VerticalScrollBar 등)을 잠시 안보이게 처리.
		// (OpenAll 버튼을 누른 순간에 재연출이 모두 될때까지 UIScrollBar 가 한번에 거의 모두 이동해 버림)
		playSkipButtonClickAnimations();
	}
	
	private void setFlagAllItemOpen() {
		foreach (RewardItemInformation v in items) {
			v.open = true;
		}
	}

	private void playSkipButtonClickAnimations() {
		// StartCoroutine cannot run on an inactive object, so the animations are skipped then.
		if(!this.gameObject.activeSelf)
			return;
		StartCoroutine("doPlaySkipButtonClickAnimations");
	}
	
	/// <summary>
	/// Scrolling stays off until one second after the last animation starts; four queued animations
	/// take 4 * 0.05 = 0.2 s plus 1 s. Null entries are skipped without a wait.
	/// </summary>
	private System.Collections.IEnumerator doPlaySkipButtonClickAnimations() {
		if(_uiScrollViewRecycle != null) {
			_uiScrollViewRecycle.enabled = false;
		}
		while(skipButtonClickAnimationQueue.Count > 0) {
			Animation skipAnimation = skipButtonClickAnimationQueue.Dequeue();
			if(skipAnimation == null) {
				continue;
			}
			skipAnimation.Play();
			yield return new WaitForSeconds(0.05f);
		}
		yield return new WaitForSeconds(1.0f);
		if(_uiScrollViewRecycle != null) {
			_uiScrollViewRecycle.enabled = true;
		}
	}
	
	private void OnEnable() {
		if(!initializeFlag) {
			return;
		}
		UIGrid grid = this.gameObject.GetComponent<UIGrid>();
		if(grid != null) {
			grid.Reposition();
		}
	}
	
	/// <summary>
	/// Stopping the coroutine partway could leave scrolling disabled, so it is reset to what the
	/// viewer decided in initialize.
	/// </summary>
	private void OnDisable() {
		if(skipButtonClickAnimationQueue.Count > 0) {
			skipButtonClickAnimationQueue.Clear();
		}

		StopAllCoroutines();
		if(_uiScrollViewRecycle != null && _uiScrollViewRecycleViewer != null) {
			_uiScrollViewRecycle.enabled = _uiScrollViewRecycleViewer.canScroll;
		}
	}
}
