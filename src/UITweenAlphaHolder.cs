/*
 * Keeps colorAlpha at 0 or 255 to follow the parent's UIToggle, and tweenAlpha exposes it scaled
 * to 0–1.
 */
using UnityEngine;

public class UITweenAlphaHolder : MonoBehaviour
{
    public float colorAlpha = 255f;

    public float tweenAlpha
    {
        // 255 gives 1 and 0 gives 0.
        get { return colorAlpha / 255f; }
    }

    // Use this for initialization
    void Start()
    {
        // Requires a parent transform; without a UIToggle there, colorAlpha stays at its starting
        // value.
        UIToggle toggleComponent = transform.parent.GetComponent<UIToggle>();
        if (toggleComponent == null) {
            return;
        }

        EventDelegate changeDelegate = new EventDelegate();
        changeDelegate.target = this;
        // Bound by method name string, so renaming onUIToggleValueChange breaks the binding.
        changeDelegate.methodName = "onUIToggleValueChange";

        toggleComponent.onChange.Add(changeDelegate);
    }

    public void onUIToggleValueChange()
    {
        // UIToggle.current is the toggle whose change is being reported.
        if (!UIToggle.current.value) {
            colorAlpha = 0f;
        }
        else {
            colorAlpha = 255f;
        }
    }
}
