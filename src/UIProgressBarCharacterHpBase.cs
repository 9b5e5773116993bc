/*
 * Copies the value reported by a CharacterHpBase onto an NGUI progress bar and, when follow is
 * set, keeps the bar placed over that object on screen. OnEnable caches both transforms,
 * subscribes checkValue to changeNotify and may start the doFollow coroutine. OnDisable
 * unsubscribes. The bar is hidden (alpha 0) once the value drops to zero or below and shown again
 * when it rises above zero.
 */
using UnityEngine;
using System.Collections;
public class UIProgressBarCharacterHpBase : MonoBehaviour
{
    public UIProgressBar progressBar = null;

    public CharacterHpBase hpBase = null;
    public bool follow = false;
    public Vector2 followOffset = Vector2.zero;

    Transform _cameraTransform = null;
    Transform _progressBarTransform = null;
    Transform _hpBaseTransform = null;
    /// <summary>
    /// Converts world offsets to pixels. It stays 1 unless the main tk2dCamera uses the
    /// PixelsPerMeter orthographic type.
    /// </summary>
    float _pixelsPerMeter = 1.0f;

    bool _showProgressBar = true;

    void OnEnable()
    {
        // Without both references, nothing is subscribed and no following starts.
        if (progressBar == null || hpBase == null) { return; }

        _progressBarTransform = progressBar.transform;
        _hpBaseTransform = hpBase.transform;

        attachEvent();

        if (follow)
        {
            var cam = Camera.main.GetComponent<tk2dCamera>();
            if (cam != null)
            {
                _cameraTransform = cam.transform;

                if (cam.SettingsRoot.CameraSettings.orthographicType == tk2dCameraSettings.OrthographicType.PixelsPerMeter)
                {
                    _pixelsPerMeter = cam.SettingsRoot.CameraSettings.orthographicPixelsPerMeter;
                }
            }

            // If no tk2dCamera was found, _cameraTransform stays null and the coroutine ends at
            // once.
            StartCoroutine("doFollow");
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    void OnDisable()
    {
        if (hpBase != null) { hpBase.changeNotify -= checkValue; }
    }

    void attachEvent()
    {
        if (hpBase == null) { return; }

        hpBase.changeNotify += checkValue;
    }

    void checkValue(float value)
    {
        if (progressBar != null)
        {
            progressBar.value = value;
            showProgressBar(value);
        }
    }

    void showProgressBar(float value)
    {
        // _showProgressBar holds the current visibility, so alpha is only written when the value
        // crosses zero.
        if (value <= 0 && _showProgressBar)
        {
            progressBar.alpha = 0f;
            _showProgressBar = !_showProgressBar;
        }
        else if (value > 0 && !_showProgressBar)
        {
            progressBar.alpha = 1f;
            _showProgressBar = !_showProgressBar;
        }
    }

    IEnumerator doFollow()
    {
        if (_progressBarTransform != null && _hpBaseTransform != null && _cameraTransform != null)
        {
            while (true)
            {
				// The target's offset from the camera is scaled to pixels. For example, a target 2
				// m right of the camera at 100 pixels per meter puts the bar 200 px right, plus
				// followOffset.
				_progressBarTransform.localPosition = ((Vector2)_hpBaseTransform.localPosition - (Vector2)_cameraTransform.localPosition) * _pixelsPerMeter + followOffset;

                yield return null;
            }
        }
    }
}
