/*
 * Deals damage to the player-tagged object while a beam is live, then switches the beam off after
 * a set time. OnEnable caches the player's hp component once and starts the timer coroutine. The
 * timer deactivates the object before it invokes the optional callback. OnDisable returns the
 * object to its parent's origin for the next use.
 */
using UnityEngine;
using System.Collections;

public class BeamCollider : MonoBehaviour
{
	private pveCharacterHp _playerHp;
	void OnEnable()
	{
		if( _playerHp == null )
		{
			GameObject player = GameObject.FindWithTag(c_gameTag.Player);
			if( null != player )
			{
				_playerHp = player.GetComponent<pveCharacterHp>();
			}
		}
		StartCoroutine("distanceProc" );
	}

    public System.Action disableAction;
    /// <summary>
    /// Seconds the beam stays enabled before distanceProc turns it off.
    /// </summary>
    public float distanceTime;
    public float damage;

    void OnDisable()
    {
        transform.localPosition = Vector3.zero;
    }

    IEnumerator distanceProc()
    {
        yield return new WaitForSeconds (distanceTime);

        gameObject.SetActive(false);

        if (disableAction != null)
        {
            disableAction();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if( other == null || false == other.CompareTag (c_gameTag.Player ) )
        {
            return;
        }

        if( null != _playerHp )
        {
            _playerHp.Hurt (damage);
        }
    }
}
