/*
 * Assigning index swaps the grade sprite to the image whose name comes from the grade format and
 * that index. Assigning the same index again skips the reload.
 */
using UnityEngine;

public class UISpriteChange : MonoBehaviour
{
    public UISprite itemGradeSprite;

    private int _currentIndex;
    /// <summary>
    /// Starts at -1 so the first assignment of any non-negative index loads a sprite.
    /// </summary>
    private int _preIndex = -1;

    public int index
    {
        get
        {
            return _currentIndex;
        }
        set
        {
            _currentIndex = value;
            UpdateSprite();
        }
    }

    void UpdateSprite()
    {
        if (itemGradeSprite == null || _currentIndex == _preIndex) {
            return;
        }

        CartonUnityHelper.ChangeIconImage(string.Format(ImageManager.FORMAT_PREFIX_IMG_ITEM_GRADE, _currentIndex), itemGradeSprite);
        // Updated only after a successful load, so a null sprite leaves the next assignment free
        // to retry.
        _preIndex = _currentIndex;
    }
}
