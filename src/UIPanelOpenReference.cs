/*
 * Forwards this object's click to the assigned UIPanelOpen, if any.
 */
using UnityEngine;

public class UIPanelOpenReference : MonoBehaviour
{
    public UIPanelOpen uiPanelOpen;

    private void OnClick()
    {
        if (uiPanelOpen == null)
        {
            return;
        }
        uiPanelOpen.OnClick();
    }
}
