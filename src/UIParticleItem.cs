/*
 * Show places the particle, turns it by a z angle and starts doShow. Each frame doShow moves it
 * along its turned up vector and fades its widget from 1 to 0 over leavingTime. It then restores
 * full alpha and hands itself back to the pool.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// UIParticlePool이 띄우는 UI 파티클 하나. 주어진 방향으로 날아가며 사라진 뒤 풀로 돌아간다.
/// </summary>
public class UIParticleItem : MonoBehaviour
{
    private Transform _transform;
    private UIWidget _widget;
    private UIParticlePool _pool;
    private Vector3 _direction;
    private float _speed;
    private float _leavingTime;

    void Awake()
    {
        _transform = transform;
        _widget = GetComponent<UIWidget>();
    }

    public void Show(UIParticlePool pool, Vector3 localPos, Vector3 localScale, float angle, float speed, float leavingTime)
    {
        _pool = pool;
        _transform.localPosition = localPos;
        _transform.localScale = localScale;
        _transform.localRotation = Quaternion.Euler(0f, 0f, angle);
        // An angle of 90 turns up (0,1,0) into (-1,0,0), so the particle flies left.
        _direction = _transform.localRotation * Vector3.up;
        _speed = speed;
        _leavingTime = leavingTime;

        StartCoroutine("doShow");
    }

    private IEnumerator doShow()
    {
        float curTime = 0f;
        while (curTime < _leavingTime)
        {
            curTime += Time.deltaTime;
            _transform.localPosition += _direction * _speed * Time.deltaTime;
            if (_widget != null)
            {
                // Clamp01 keeps the alpha at 0 or above when the last frame overshoots
                // leavingTime.
                _widget.alpha = 1f - Mathf.Clamp01(curTime / _leavingTime);
            }
            yield return null;
        }

        if (_widget != null)
        {
            // Reset so that a reused particle starts fully visible.
            _widget.alpha = 1f;
        }
        _pool.Recycle(this);
    }
}
