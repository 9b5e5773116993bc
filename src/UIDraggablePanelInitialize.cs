using UnityEngine;

// Puts a scroll view back where it started each time it is shown again.
public class UIDraggablePanelInitialize : MonoBehaviour
{
	private UIPanel _uiPanel;
	private Vector3 _startPosition;
	private Vector2 _startClipOffset;

	void Awake()
	{
		_uiPanel = GetComponent<UIPanel>();
		_startPosition = transform.localPosition;
		if (_uiPanel != null)
		{
			_startClipOffset = _uiPanel.clipOffset;
		}
	}

	void OnEnable()
	{
		if (_uiPanel == null || transform.localPosition == _startPosition)
		{
			return;
		}

		transform.localPosition = _startPosition;
		_uiPanel.clipOffset = _startClipOffset;
	}
}
