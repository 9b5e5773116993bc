using UnityEngine;

/// <summary>
/// The loading cover: while it shows, the scenes' Escape key does nothing.
/// Show() covers a scene's start and hides itself after showTime seconds;
/// Show(true) stays until Hide(), which NetworkManager calls when the reply is in.
/// </summary>
public class UILoading : MonoBehaviour
{
	private static bool _isShow;
	private static bool _untilHide;
	private static float _hideTime;

	private const float showTime = 1f;

	public static void Show(bool untilHide = false)
	{
		_isShow = true;
		_untilHide = _untilHide || untilHide;
		_hideTime = Time.time + showTime;
	}

	public static void Hide()
	{
		_isShow = false;
		_untilHide = false;
	}

	public static bool IsShow()
	{
		return _isShow && (_untilHide || Time.time < _hideTime);
	}
}
