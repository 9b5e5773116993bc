using UnityEngine;
using System.Collections.Generic;

// Shares areaWidth among its targets: horizonalCount of them a line, each as wide as its cell and centred in it.
public class UIGroupAutoResizing : MonoBehaviour
{
	public List<UIWidget> targets = new List<UIWidget>();
	public int horizonalCount = 1;
	public int areaWidth = 0;

	public void Apply()
	{
		if (targets.Count <= 0 || horizonalCount <= 0)
		{
			return;
		}

		int cellWidth = areaWidth / horizonalCount;
		float left = -areaWidth * 0.5f;

		for (int i = 0; i < targets.Count; i++)
		{
			UIWidget target = targets[i];
			if (target == null)
			{
				continue;
			}

			int column = i % horizonalCount;
			int line = i / horizonalCount;

			target.width = cellWidth;
			Vector3 pos = target.transform.localPosition;
			pos.x = left + cellWidth * (column + 0.5f);
			pos.y = -line * target.height;
			target.transform.localPosition = pos;
		}
	}
}
