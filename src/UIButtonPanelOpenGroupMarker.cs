/*
 * A button that skips its hover effect while its target panel group is the open one.
 */
using UnityEngine;

public class UIButtonPanelOpenGroupMarker : UIButton {

    public UIPanelOpenManager.panelOpenGroup targetPanelOpenGroup;

    /// <summary>
    /// Bypasses the open-group check in OnHover.
    /// </summary>
    public void RefreshHoverState(bool isOver)
    {
        base.OnHover(isOver);
    }

	protected override void OnHover(bool isOver)
	{
        if (UIPanelOpenManager.GetPanelOpenGroup() == targetPanelOpenGroup)
        {
            return;
        }

        base.OnHover(isOver);
    }
}
