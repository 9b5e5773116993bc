/*
 * Runs a mushroom's lifecycle on DOTween tweens. setActionInfo zeroes the scale, then grows the
 * mushroom to 0.5 while moving it to _movePos over 0.5 seconds. When that finishes,
 * moveCompleteAction is called, the code waits _fireTime, calls disappearCompleteAction, shrinks
 * the mushroom to zero and destroys the GameObject. Both callbacks receive fireNum, which tells
 * mushrooms apart.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class MushroomAction : WeaponAction
{
	private Vector3 _movePos;
	private float _moveTime = 0.5f;
	private bool isPlayer;
	
	private float _disappearTime = 0.5f;
	private float _fireTime;

	// 몇번째 쏘는 버섯인지 주입, 기본 -1
	[HideInInspector]
	public int fireNum = -1;
	
	public System.Action< int > moveCompleteAction;
	public System.Action< int > disappearCompleteAction;

	public void setActionInfo( Vector3 movePos , float fireTime )
	{
		_movePos = movePos;
		_fireTime = fireTime;
		// Starting from zero scale makes the grow tween appear from nothing.
		_transform.localScale = Vector3.zero;
		
		movePatternMushroom();
	}

	public override void Clear()
	{
		_transform.localScale = Vector3.one;

		fireNum = -1;
		
		moveCompleteAction = null;
		disappearCompleteAction = null;
	}
	
	private void disappearPatternOutOfView()
	{
		if( disappearCompleteAction != null )
		{
			// This callback fires when the shrink begins, not when the object is destroyed.
			disappearCompleteAction( fireNum );
		}
		
		_transform.DOScale( 0.0f , _disappearTime ).OnComplete( disappearComplete ).SetEase( Ease.OutBack );
	}
	
	private void disappearComplete()
	{
		// The object is destroyed outright here, not recycled.
		Destroy( gameObject );
	}

	private void movePatternMushroom()
	{
		_transform.DOScale( 0.5f , _moveTime ).OnComplete( moveComplete ).SetEase( Ease.OutQuad );
		// DOLocalMove means _movePos is in the parent's space.
		_transform.DOLocalMove( _movePos , _moveTime );
	}

	private void moveComplete()
	{
		if( moveCompleteAction != null )
		{
			moveCompleteAction( fireNum );
		}
		
		StartCoroutine( "mushroomFire" );
	}
	
	private IEnumerator mushroomFire()
	{
		yield return new WaitForSeconds( _fireTime );
		
		disappearPatternOutOfView();
	}
	
	public void rotateAround( Vector3 pivotPos , float speed , Vector3 axis )
	{
		StartCoroutine( rotateAroundProc( pivotPos , speed , axis ) );
	}
	
	private IEnumerator rotateAroundProc( Vector3 pivotPos , float speed , Vector3 axis )
	{
		Transform parentTrans = transform.parent;

		// The loop never ends on its own and stops only when the object is destroyed or its
		// coroutines stop. speed is in degrees per frame, and a parent is required for the pivot.
		while(true)
		{
			transform.RotateAround( parentTrans.position + pivotPos , axis , speed );
			
			yield return null;
		}
	}
}
