/*
 * When clicked, asks UIPanelOpenManager to move back.
 */
using UnityEngine;

public class UIOnClickMoveBack : MonoBehaviour {

	void OnClick () {
		UIPanelOpenManager.moveBack ();
	}
}
