/*
 * Plays a unit's animations and deals the damage set by setUnitInfo to NPCs and NPC bullets it
 * touches. The unit turns itself off when the main sprite animation completes.
 */
using UnityEngine;
using System.Collections;

public class RobotBurstUnit : MonoBehaviour 
{
	public tk2dSpriteAnimator _mainAni;
	public Animation _subAni;

	Collider2D _collider;

	float _damage = 0;

	void Awake()
	{
		_mainAni.AnimationCompleted = burstEnd;
		_collider = collider2D;
	}

	void OnEnable()
	{
		// Disabling first means the coroutine's immediate flip turns the collider on, so hits land
		// in the first 0.5 s and then every other half second.
		_collider.enabled = false;

		_mainAni.Play();

		_subAni.Play();

		StartCoroutine( "switchColliderEnable" );
	}

	public void setUnitInfo( float damage)
	{
		_damage = damage;
	}

	void burstEnd( tk2dSpriteAnimator _ani, tk2dSpriteAnimationClip _clip )
	{
		gameObject.SetActive( false );
	}

	void OnTriggerEnter2D( Collider2D col)
	{
		if( col == null )
			return;
		
		GameObject colObj = col.gameObject;

		if( col.CompareTag(c_gameTag.Npc) )
		{
			R_NpcStatus targetStatus = colObj.GetComponent<R_NpcStatus>();
			if( targetStatus != null )
			{
				targetStatus.Hurt( _damage, -1, -1 );
			}
		}

		if( col.CompareTag(c_gameTag.NpcBullet) )
		{
			R_Bullet targetBullet = colObj.GetComponent<R_Bullet> ();
			if (targetBullet != null) 
			{
				targetBullet.explosionOrder( false );
				ScoreManager.AddRemoveBullet();
			} 
		}
	}

	IEnumerator switchColliderEnable()
	{
		while( true )
		{
			_collider.enabled = !_collider.enabled;
			yield return new WaitForSeconds( 0.5f );
		}
	}
}
