/*
 * Slides a kill notice in and out. ShowKillUI activates it and tweens it from fromPosition to the
 * origin. A coroutine waits until displayTime passes on a CartonTime check, then tweens it back.
 * The tween's finish callback hides it only after the outgoing move.
 */
using UnityEngine;
using System.Collections;

public class UINpcStateManager : MonoBehaviour
{
	public GameObject killUIItem;
	private TweenPosition killUIItemTweenPosition;

	public Vector3 fromPosition = Vector3.zero;
	public Vector3 toPosition = Vector3.zero;
	public float duration = 1.0f;

	public float displayTime = 0.5f;
	private CartonTime timeCheck;
	private bool doTimeCheckFlag;
	private bool showFlag = true;

	void Start()
	{
		if (killUIItem != null)
		{
			killUIItem.SetActive(true);

			killUIItemTweenPosition = killUIItem.GetComponent<TweenPosition>();
			if (killUIItemTweenPosition == null)
			{
				killUIItemTweenPosition = killUIItem.AddComponent<TweenPosition>();
			}
			EventDelegate.Add(killUIItemTweenPosition.onFinished, new EventDelegate.Callback(OnFinished));
		}

		NGUITools.SetActive(killUIItem, false);
		timeCheck = new CartonTime(displayTime);
	}

	public void ShowKillUI()
	{
		if (killUIItem == null)
			return;

		killUIItem.SetActive(true);

		if (killUIItemTweenPosition != null)
		{
			showFlag = true;
			killUIItemTweenPosition.from = fromPosition;
			killUIItemTweenPosition.to = Vector3.zero;
			killUIItemTweenPosition.duration = duration;
			killUIItemTweenPosition.ResetToBeginning();
			killUIItemTweenPosition.PlayForward();
		}
		
		// Resetting the timer on a repeat call extends the display. The running coroutine is
		// reused rather than started twice.
		timeCheck.Reset();

		if (!doTimeCheckFlag)
			StartCoroutine(doTimeCheck());
	}

	IEnumerator doTimeCheck()
	{
		doTimeCheckFlag = true;
		while (!timeCheck.CheckTimeOver())
		{
			yield return null;
		}

		if (killUIItemTweenPosition != null)
		{
			showFlag = false;
			killUIItemTweenPosition.from = Vector3.zero;
			killUIItemTweenPosition.to = fromPosition;
			killUIItemTweenPosition.duration = duration;
			killUIItemTweenPosition.ResetToBeginning();
			killUIItemTweenPosition.PlayForward();
		}

		doTimeCheckFlag = false;
	}

	void OnFinished()
	{
		if (!showFlag)
		{
			NGUITools.SetActive(killUIItem, false);
		}
	}

	void OnDisable()
	{
		// Clearing the flag here lets the next ShowKillUI start a fresh check after the object was
		// disabled mid-display.
		StopAllCoroutines();
		doTimeCheckFlag = false;
	}
}
