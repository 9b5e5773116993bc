using UnityEngine;

/// <summary>
/// Acceleration curves: the weight (0..1) of the acceleration for the part of the apply time passed.
/// </summary>
public static class CurveManager
{
	public static float getEvaluateAccel(curveType type, float passTime, float applyTime)
	{
		float t = applyTime > 0f ? Mathf.Clamp01(passTime / applyTime) : 1f;

		switch (type)
		{
		case curveType.EaseIn:
			return t * t;
		case curveType.EaseOut:
			return 1f - (1f - t) * (1f - t);
		case curveType.EaseInOut:
			return t * t * (3f - 2f * t);
		default:
			return t;
		}
	}
}
