// Stand-in for NGUI's UIPanel, UIDrawCall.Clipping, UIScrollView and UIGrid: clip regions, scrolling and grid layout as plain maths.
using System.Collections.Generic;
using UnityEngine;

public static class UIDrawCall
{
	public enum Clipping { None, SoftClip }
}

public class UIPanel : MonoBehaviour
{
	public delegate void OnClippingMoved(UIPanel panel);

	public OnClippingMoved onClipMove;
	public UIDrawCall.Clipping clipping;
	public Vector2 clipSoftness = new Vector2(4f, 4f);
	// Centre (x, y) and size (z, w) of the clip region.
	public Vector4 baseClipRegion;
	Vector2 mClipOffset;

	// Moving the clip region tells onClipMove.
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	public Vector4 finalClipRegion
	{
		get { return new Vector4(baseClipRegion.x + mClipOffset.x, baseClipRegion.y + mClipOffset.y, baseClipRegion.z, baseClipRegion.w); }
	}
}

// Scrolling moves this object and shifts the panel's clip offset back, so the view stays where it is.
public class UIScrollView : MonoBehaviour
{
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	protected UIPanel mPanel;
	protected bool mCalculatedBounds;
	protected bool mIgnoreCallbacks;
	protected bool mShouldMove;
	protected Bounds mBounds;

	// The widgets below this object, in its own space.
	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				bool first = true;
				mBounds = new Bounds(Vector3.zero, Vector3.zero);
				foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
				{
					Vector3 p = Vector3.zero;
					for (Transform t = w.transform; t != null && t != transform; t = t.parent) p += t.localPosition;
					Bounds b = new Bounds(p, new Vector3(w.width, w.height, 0f));
					if (first) mBounds = b; else mBounds.Encapsulate(b);
					first = false;
				}
			}
			return mBounds;
		}
	}

	// The content is bigger than the view.
	public virtual bool shouldMove
	{
		get
		{
			Vector4 clip = mPanel.finalClipRegion;
			Vector3 size = bounds.size;
			return size.x > clip.z || size.y > clip.w;
		}
	}

	protected virtual void Awake()
	{
		mPanel = GetComponent<UIPanel>();
	}

	protected virtual void Start()
	{
		if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
		UpdateScrollbars(true);
	}

	void OnScrollBar()
	{
		if (mIgnoreCallbacks) return;
		mIgnoreCallbacks = true;
		SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f, verticalScrollBar != null ? verticalScrollBar.value : 0f, false);
		mIgnoreCallbacks = false;
	}

	// x, y: 0 shows the left / top of the content, 1 its right / bottom.
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		Bounds b = bounds;
		Vector4 clip = mPanel.finalClipRegion;
		Vector3 move = Vector3.zero;
		if (b.size.x > clip.z) move.x = clip.x - Mathf.Lerp(b.min.x + clip.z * 0.5f, b.max.x - clip.z * 0.5f, x);
		if (b.size.y > clip.w) move.y = clip.y - Mathf.Lerp(b.max.y - clip.w * 0.5f, b.min.y + clip.w * 0.5f, y);
		transform.localPosition += move;
		mPanel.clipOffset -= new Vector2(move.x, move.y);
		if (updateScrollbars) UpdateScrollbars(false);
	}

	// Overridden by UIScrollViewRecycle, the game's only scroll view.
	public virtual void UpdateScrollbars(bool recalculateBounds) { }

	// value: the share of the hidden content that lies before the view (inverted: after it); barSize: the share in view.
	protected virtual void UpdateScrollbars(UIProgressBar slider, float contentMin, float contentMax, float contentSize, float viewSize, bool inverted)
	{
		bool ignored = mIgnoreCallbacks;
		mIgnoreCallbacks = true;
		float hidden = Mathf.Max(contentMin, 0f) + Mathf.Max(contentMax, 0f);
		float v = hidden > 0.001f ? Mathf.Clamp01(contentMin / hidden) : 0f;
		slider.value = inverted ? 1f - v : v;
		UIScrollBar sb = slider as UIScrollBar;
		if (sb != null) sb.barSize = contentSize > 0f ? Mathf.Clamp01(viewSize / contentSize) : 1f;
		mIgnoreCallbacks = ignored;
	}
}

// Lays out its active children, sorted by name, in cells of cellWidth x cellHeight; maxPerLine cells a line (0: one line).
public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public static int SortVertical(Transform a, Transform b)
	{
		return b.localPosition.y.CompareTo(a.localPosition.y);
	}

	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < list.Count; i++)
		{
			int cell = maxPerLine > 0 ? i % maxPerLine : i;
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			list[i].localPosition = new Vector3(cell * cellWidth, -line * cellHeight, list[i].localPosition.z);
		}
	}
}
