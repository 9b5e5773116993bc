/*
 * Holds tween movement settings as a serializable value. Clear restores the same defaults the
 * field initializers set. Copy returns a new instance with all five values, and because every
 * field is a value type, edits to the copy never reach the source.
 */
using UnityEngine;
using DG.Tweening;


[System.Serializable]
public class moveOption
{
    public moveOption()
    {
    }
	public bool playAutomatically = false;
	public float start_move_posY = 0;
	public tweenCheck stopCheckType = tweenCheck.distance;
	public float stop_value_posY = 0;
	public float stop_time = 0;

	public void Clear ()
	{
		playAutomatically = false;
		start_move_posY = 0f;
		stopCheckType = tweenCheck.distance;
		stop_value_posY = 0f;
		stop_time = 0f;
	}

	public moveOption Copy ()
	{
		return new moveOption () {
			playAutomatically = playAutomatically,
			start_move_posY = start_move_posY,
			stopCheckType = stopCheckType,
			stop_value_posY = stop_value_posY,
			stop_time = stop_time
		};
	}
}
