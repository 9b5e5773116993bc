using UnityEngine;

/// <summary>
/// Timer over Time.time: whether the duration has passed, and which part of it.
/// </summary>
public class CartonTime
{
	private float duration;
	private float startTime;

	public CartonTime(float duration)
	{
		this.duration = duration;
		Reset();
	}

	public void Reset()
	{
		startTime = Time.time;
	}

	public bool CheckTimeOver()
	{
		return Time.time - startTime >= duration;
	}

	public float GetPassedPercentage()
	{
		if (duration <= 0f)
		{
			return 1f;
		}
		return Mathf.Clamp01((Time.time - startTime) / duration);
	}
}
