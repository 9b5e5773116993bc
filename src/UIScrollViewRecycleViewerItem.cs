/*
 * Copies the index of the attached pool item into currentindex once per frame.
 */
using UnityEngine;

public class UIScrollViewRecycleViewerItem : MonoBehaviour {
	public RecycleItem item = null;
	public int currentindex = -1;

	private void Update() {
		if (item != null && currentindex != item.index) {
			currentindex = item.index;
		}
	}
}
