/*
 * Runs a burst in which the weapon transforms grow, spin and strike, damaging NPCs and removing
 * NPC bullets they touch while the character is kept unbreakable. OnEnableProc starts the tweens
 * and two coroutines. burstEndCheck ends the burst after burstTime - 1 seconds, stops the collider
 * toggling, fades the effect out and recycles the object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class PrincessBurstAction : CharacterBurstAction
{

	Vector3 leftRotateVec = new Vector3(0f, 0f, 180f);
	Vector3 rightRotateVec = new Vector3(0f, 0f, -180f);

	public Transform[] weaponsTransformArray;

	public tk2dSprite effectSprite;

	Collider2D[] weaponsColliderArray;

	/// <summary>
	/// Allocates the collider array once, sized to weaponsTransformArray, but refills it on every
	/// enable.
	/// </summary>
	protected override void OnEnableInit()
	{
		if( weaponsColliderArray == null )
		{
			weaponsColliderArray = new Collider2D[ weaponsTransformArray.Length ];
		}
		
		for( int i = 0 ; i < weaponsColliderArray.Length ; ++i )
		{
			weaponsColliderArray[i] = weaponsTransformArray[i].collider2D;
		}
	}

	protected override void OnEnableProc()
	{
		for( int i = 0 ; i < weaponsTransformArray.Length ; ++i )
		{
			weaponsTransformArray[i].DOScale( 1f, 0.5f ).SetEase(Ease.OutBack);
			
			// Weapons left of center spin toward +180 degrees and the others toward -180; 30 loops
			// of 0.1 s give about 3 s of spinning.
			if( weaponsTransformArray[i].localPosition.x < 0f )
				weaponsTransformArray[i].DOLocalRotate( leftRotateVec, 0.1f ).SetLoops(30);
			else
				weaponsTransformArray[i].DOLocalRotate( rightRotateVec, 0.1f ).SetLoops(30);
		}
		
		for( int i = 0 ; i < weaponsColliderArray.Length ; ++i )
		{
			weaponsColliderArray[i].enabled = true;
		}
		
		effectSprite.DOColor( Color.white, 0.5f );
		
		StartCoroutine("burstEndCheck");
		// The toggle coroutine flips each collider before its first wait, so the colliders just
		// enabled turn off at once and then alternate every 0.4 s.
		StartCoroutine("switchColliderEnable");
	}
	
	protected IEnumerator burstEndCheck()
	{
		_characterHp.burstUnbreakableState(true);

		// Example: burstTime 5 starts the shrink at 4 s, and with the 2 s wait below the object is
		// recycled at about 6 s.
		yield return new WaitForSeconds( burstTime - 1f );

		for( int i = 0 ; i < weaponsTransformArray.Length ; ++i )
		{
			weaponsTransformArray[i].DOScale(0f, 0.5f).SetEase( Ease.InBack );
		}
		
		// Stopping by name works because the coroutine was started by name.
		StopCoroutine("switchColliderEnable");
		for( int i = 0 ; i < weaponsColliderArray.Length ; ++i )
		{
			weaponsColliderArray[i].enabled = false;
		}

		effectSprite.DOColor( Color.clear, 0.5f ).SetDelay( 1f );

		yield return new WaitForSeconds( 2f );

		_characterHp.burstUnbreakableState(false);

		this.Recycle();
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if( col == null )
			return;
		
		GameObject colObj = col.gameObject;

		if( col.CompareTag(c_gameTag.Npc) )
		{
			R_NpcStatus targetStatus = colObj.GetComponent<R_NpcStatus>();
			if( targetStatus != null )
			{
				targetStatus.Hurt( getDamage(), -1, -1 );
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
			for( int i = 0 ; i < weaponsColliderArray.Length ; ++i )
			{
				weaponsColliderArray[i].enabled = !weaponsColliderArray[i].enabled;
			}

			yield return new WaitForSeconds( 0.4f );
		}
	}
}
