/*
 * Pairs an NPC's transform with its distance, and orders such pairs nearest first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class hitNpc
{
	public Transform transform;
	public float distance;

	public hitNpc(Transform _trans,float _distance)
	{
		transform = _trans;
		distance = _distance;
	}
}

public class DistanceComparerOfHitNpc : IComparer<hitNpc> 
{
	/// <summary>
	/// Sorts in ascending order by distance: 4.0 and 2.5 come out as 2.5 then 4.0, and ties return
	/// 0.
	/// </summary>
	public int Compare(hitNpc a, hitNpc b)
	{
		if(a.distance > b.distance)
		{
			return 1;
		}
		else if(a.distance < b.distance)
		{
			return -1;
		}
		else
		{

			return 0;
		}
	}
}
