using UnityEngine;

public class UITweenAlphaHolder : MonoBehaviour
{
    public float colorAlpha = 255f;

    public float tweenAlpha
    {
        get { return colorAlpha / 255f; }
    }

    // Use this for initialization
    void Start()
    {
        UIToggle toggleComponent = transform.parent.GetComponent<UIToggle>();
        if (toggleComponent == null) {
            return;
        }

        EventDelegate dl = new EventDelegate();
        dl.target = this;
        dl.methodName = "onUIToggleValueChange";

        toggleComponent.onChange.Add(dl);
    }

    public void onUIToggleValueChange()
    {
        if (!UIToggle.current.value) {
            colorAlpha = 0f;
        }
        else {
            colorAlpha = 255f;
        }
    }
}
