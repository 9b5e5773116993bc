/*
 * Runs every delegate in onDoubleClick when the object receives a double-click.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIOnDoubleClick : MonoBehaviour {

	public List<EventDelegate> onDoubleClick = new List<EventDelegate>();

	void OnDoubleClick()
	{
		EventDelegate.Execute(onDoubleClick);
	}
}
