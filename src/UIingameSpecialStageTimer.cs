/*
 * Counts down a special stage's time limit, chosen by difficulty, and calls DieProc on the
 * character health component when it reaches zero. StartCountDown begins the coroutine only once.
 * Pause stops it, resume rebuilds the end time from the time left, and stop ends it for good. The
 * label turns red once under 31 seconds remain.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIIngameSpecialStageTimer : MonoBehaviour
{
	public UILabel timerLabel;

	private StageLevelInfo _stageLevelInfo;
	private pveCharacterHp _pveCharHp;
	
	private DateTime _endTime;
	private TimeSpan _leftTime;

	private bool _isTimerStarted;
	private bool _isTimerStopped;
	private bool _timerWarning;

	private TimeSpan[] _times =
	{
		new TimeSpan(0, 1, 30),
		new TimeSpan(0, 2,  0),
		new TimeSpan(0, 2, 30),
	};

	private int _stageDiffToInt = -1;

	private bool _initCountDownFlag;
	
	private void Awake()
	{
		_pveCharHp = FindObjectOfType(typeof(pveCharacterHp)) as pveCharacterHp;
		if (_pveCharHp == null)
			return;
		
		_stageLevelInfo = SceneManager.getStageLevelInfo();
		if (_stageLevelInfo == null)
			return;
		
		if (_stageLevelInfo._type != StageType.special)
			return;
		
		// Difficulties 0, 1 and 2 map to 1:30, 2:00 and 2:30. Other stage types leave the index at
		// -1 and the label untouched.
		_stageDiffToInt = (int)_stageLevelInfo._difficulty;
		if (_stageDiffToInt < _times.Length)
		{
			updateTimerLabel(_times[_stageDiffToInt].Minutes, _times[_stageDiffToInt].Seconds);
		}
	}
	
	public void StartCountDown()
	{
		if (_isTimerStarted)
			return;
		
		_isTimerStarted = true;
		
		StartCoroutine("doCountDown");
	}
	
	public void PauseCountDown()
	{
		if (!_isTimerStarted)
			return;
		
		if (_isTimerStopped)
			return;
		
		StopCoroutine("doCountDown");
	}
	
	public void ResumeCountDown()
	{
		if (!_isTimerStarted)
			return;
		
		if (_isTimerStopped)
			return;
		
		// Time spent paused is not counted, because the end time is rebuilt from the remaining
		// time.
		_endTime = DateTime.UtcNow.AddHours(9).Add(_leftTime);
		
		StartCoroutine("doCountDown");
	}
	
	public void StopCountDown()
	{
		if (!_isTimerStarted)
			return;
		
		if (_isTimerStopped)
			return;
		
		_isTimerStopped = true;
		
		StopCoroutine("doCountDown");
	}
	
	void updateTimerLabel(int min, int sec)
	{
		if (timerLabel == null)
			return;
		
		timerLabel.text = string.Format("{0:D2}:{1:D2}", min, sec);
	}

	void updateTimerColor()
	{
		if (_timerWarning)
			return;
		
		if (timerLabel == null)
			return;
		
		if (_leftTime.TotalSeconds < 31)
		{
			_timerWarning = true;
			timerLabel.color = Color.red;
		}
	}
	
	void initCountDown()
	{
		// Both sides use the same shifted clock, so the shift cancels in the difference.
		_endTime = DateTime.UtcNow.AddHours(9).Add(_times[_stageDiffToInt]);
		_leftTime = _endTime.Subtract(DateTime.UtcNow.AddHours(9));
	}
	
	IEnumerator doCountDown()
	{
		// The end time is set only on the first run. Later runs after a pause rely on
		// ResumeCountDown having set it.
		if (!_initCountDownFlag)
		{
			_initCountDownFlag = true;
			initCountDown();
		}

		while (_leftTime.TotalSeconds > 0)
		{
			yield return new WaitForFixedUpdate();

			_leftTime = _endTime.Subtract(DateTime.UtcNow.AddHours(9));

			updateTimerColor();
			updateTimerLabel(_leftTime.Minutes, _leftTime.Seconds);
		}

		updateTimerLabel(0, 0);
		_pveCharHp.DieProc();
	}
}
