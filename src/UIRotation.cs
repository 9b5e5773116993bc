/*
 * Spins the object about its z axis at lap_per_second full turns per second from a coroutine that
 * runs only while enabled, using real time so time scale has no effect.
 */
using UnityEngine;
using System.Collections;

public class UIRotation : MonoBehaviour {
	public float lap_per_second = 1.0f;
	public bool rotatePositive = false;
	private float _speed = 0.0f;
	private float _value = 0.0f;

	private float _timeNew;
	private float _timeOld;

	private void OnEnable () {
		StartCoroutine("doUpdate");
	}
	
	private void OnDisable () {
		StopAllCoroutines();
	}

	private IEnumerator doUpdate () {
		_timeNew = Time.realtimeSinceStartup;
		_timeOld = _timeNew;
		while (true) {
			_timeNew = Time.realtimeSinceStartup;
			// Degrees for this frame: 0.5 laps per second over a 0.02 s frame gives 360 * 0.5 *
			// 0.02 = 3.6.
			_speed = 360f * lap_per_second * (_timeNew - _timeOld);

			if(!rotatePositive) {
				_value -= _speed;
			} else {
				_value += _speed;
			}
			// % keeps the sign, so -370 becomes -10.
			if(Mathf.Abs(_value) > 360f) {
				_value = _value % 360f;
			}
			transform.eulerAngles = new Vector3( 0f, 0f, _value );

			_timeOld = _timeNew;
			yield return null;
		}
	}
}
