/*
 * Trigger zone that recycles or destroys whatever enters it, except objects tagged Player or Npc.
 */
using UnityEngine;

public class Remover : MonoBehaviour {
	void OnTriggerEnter2D(Collider2D col) {
		if (col.CompareTag(c_gameTag.Player)) {
			return;
		}

		if (col.CompareTag(c_gameTag.Npc)) {
			return;
		}
		RecycleObject ro = col.GetComponent<RecycleObject>();
		if (ro) {
			ro.Recycle();
		} else {
			Destroy(col.gameObject);
		}
	}
}
