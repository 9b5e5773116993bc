/*
 * On enable, puts an attached TrailRenderer on the sorting layer named by the enum value, with the
 * chosen order within that layer.
 */
using UnityEngine;

public class TrailSortingLayer : MonoBehaviour {

	bool init = false;
	TrailRenderer   _trail;

	public gameSortingLayers sortingLayer = gameSortingLayers.background;

	public int sortingOrder = 0;
	void OnEnable()
	{
		if(!init)
		{
			_trail   = GetComponent<TrailRenderer>();
			
			if(_trail != null)
			{
				_trail.sortingLayerName = sortingLayer.ToString();
				_trail.sortingOrder = sortingOrder;
			}
		}
	}
}
