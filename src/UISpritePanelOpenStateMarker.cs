/*
 * Shows a tab sprite as selected or unselected by comparing the current panel open state with this
 * marker's state, and forwards clicks to panelOpen. Start applies the state once; later changes
 * apply only when Check is called again.
 */
using UnityEngine;

public class UISpritePanelOpenStateMarker : MonoBehaviour
{
    public UIPanelOpenManager.panelOpenState panelOpenState = UIPanelOpenManager.panelOpenState.none;
    public UISprite target;
    public UIPanelOpen panelOpen;
    public string selected = ImageTag.UI_EQUIPMENT_TAP_SELECTED.ToString();
    public string unselected = ImageTag.UI_EQUIPMENT_TAP_UNSELECTED.ToString();

    private string _currentImageTag = ImageTag.UI_EQUIPMENT_TAP_SELECTED.ToString();

    private UIAtlas _atlas;
    private string _spriteName;

    void Start()
    {
        Check(UIPanelOpenManager.getPanelOpenState());
    }

    public void Check(UIPanelOpenManager.panelOpenState panelOpenState)
    {
        if (target == null) {
            return;
        }

        // The none state never counts as selected, even for a marker whose own state is none.
        if (panelOpenState != UIPanelOpenManager.panelOpenState.none && panelOpenState == this.panelOpenState) {
            _currentImageTag = this.selected;
        }
        else {
            _currentImageTag = this.unselected;
        }

        _atlas = null;
        _spriteName = string.Empty;

        // The atlas and sprite name are looked up from the chosen image tag on every call and
        // assigned together.
        ImageManager.Get(_currentImageTag, out _atlas, out _spriteName);
        target.atlas = _atlas;
        target.spriteName = _spriteName;
    }

    void OnClick()
    {
        if (panelOpen != null) {
            panelOpen.OnClick();
        }
    }
}
