/*
 * Extends the NGUI scroll view so the vertical scroll bar is sized from a fixed row model rather
 * than from content bounds. Content height is itemHeight times lineCount, and the scrolled amount
 * is how far the object has moved from the localPosition field. The horizontal bar keeps
 * bounds-based math. The recycling viewer sets lineCount and calls CheckPosition after rebuilding
 * rows, or ResetScrollBar when there are none.
 */
using UnityEngine;

[RequireComponent(typeof(UIDraggablePanelInitialize))]
[RequireComponent(typeof(UIGrid))]
[RequireComponent(typeof(UIPanel))]
[ExecuteInEditMode]
public class UIScrollViewRecycle : UIScrollView {
	[HideInInspector]
	public float itemHeight = 78f;
	[HideInInspector]
	public int lineCount = 43;

	/// <summary>
	/// Reference point for vertical scrolling; transform.localPosition.y minus this value counts as
	/// the amount scrolled.
	/// </summary>
	public Vector3 localPosition = new Vector3( 0f, 0f, 0f );

	protected override void Start () {
		base.Start();
		UpdateScrollbars(true);
	}

	public override void UpdateScrollbars (bool recalculateBounds) {
		if (mPanel == null)
			return;

		if (horizontalScrollBar != null || verticalScrollBar != null) {
			if (recalculateBounds) {
				mCalculatedBounds = false;
				mShouldMove = shouldMove;
			}

			Bounds b = bounds;
			Vector2 bmin = b.min;
			Vector2 bmax = b.max;

			if (horizontalScrollBar != null && bmax.x > bmin.x) {
				Vector4 clip = mPanel.finalClipRegion;

				int intViewSize = Mathf.RoundToInt(clip.z);
				// The view size is forced even so the half size is whole: a 401 clip becomes 400
				// and half 200, less the soft clip border.
				if ((intViewSize & 1) != 0) intViewSize -= 1;

				float halfViewSize = intViewSize * 0.5f;
				halfViewSize = Mathf.Round(halfViewSize);
				if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) halfViewSize -= mPanel.clipSoftness.x;

				float contentSize = bmax.x - bmin.x;
				float viewSize = halfViewSize * 2f;
				float contentMin = bmin.x;
				float contentMax = bmax.x;

				float panelMin = clip.x - halfViewSize;
				float panelMax = clip.x + halfViewSize;

				// contentMin becomes how far content extends before the view, contentMax how far
				// it extends past it.
				contentMin = panelMin - contentMin;
				contentMax -= panelMax;

				UpdateScrollbars(horizontalScrollBar, contentMin, contentMax, contentSize, viewSize, false);
			}

			if (verticalScrollBar != null && bmax.y > bmin.y) {
				Vector4 clip = mPanel.finalClipRegion;
				
				int intViewSize = Mathf.RoundToInt(clip.w);
				if ((intViewSize & 1) != 0) intViewSize -= 1;
				
				float halfViewSize = intViewSize * 0.5f;
				halfViewSize = Mathf.Round(halfViewSize);
				if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) halfViewSize -= mPanel.clipSoftness.y;

				// Example: 78 * 43 = 3354. With a 400 view and 500 scrolled, contentMax is 3354 -
				// 400 - 500 = 2454. When content fits, both values equal the scrolled amount.
				float contentSize = itemHeight * lineCount;
				float viewSize = halfViewSize * 2f;

				float contentMin = this.gameObject.transform.localPosition.y - this.localPosition.y;
				float contentMax = contentSize > viewSize ? contentSize - viewSize - contentMin : contentMin;

				// For this axis max is passed before min, and the inverted flag is set.
				UpdateScrollbars(verticalScrollBar, contentMax, contentMin, contentSize, viewSize, true);
			}
		} else if (recalculateBounds) {
			mCalculatedBounds = false;
		}
	}

	/// <summary>
	/// Skipped while mIgnoreCallbacks is set; the drag amount returns to the start before the bars
	/// are recomputed.
	/// </summary>
	public void CheckPosition() {
		if(!mIgnoreCallbacks) {
			if (horizontalScrollBar != null || verticalScrollBar != null) {
				mIgnoreCallbacks = true;
				mCalculatedBounds = false;
				SetDragAmount(0f, 0f, false);
				UpdateScrollbars(true);
				mIgnoreCallbacks = false;
			}
		}
	}
	
	/// <summary>
	/// Used for an empty list: the bar sits at the start at full size.
	/// </summary>
	public void ResetScrollBar() {
		if (horizontalScrollBar != null) {
			UIScrollBar hsb = (UIScrollBar)horizontalScrollBar;
			hsb.value = 0.0f;
			hsb.barSize = 1.0f;
		}
		if (verticalScrollBar != null) {
			UIScrollBar vsb = (UIScrollBar)verticalScrollBar;
			vsb.value = 0.0f;
			vsb.barSize = 1.0f;
		}
	}
}
