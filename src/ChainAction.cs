/*
 * Fires a projectile that jumps from target to target and damages each one it reaches, up to
 * _count hits. Each frame, Update homes toward _target. Within 1 unit of a target that differs
 * from _prevTrans, it hurts that target, spends one count and calls findTarget to pick the nearest
 * other target. When no target is found, retry sends the bullet drifting in a random upward
 * direction for a short time and then searches again. Once the retries or counts run out, the
 * bullet closes. Clear restores this state before the object is reused.
 */
using UnityEngine;

public class ChainAction : WeaponAction
{
	// 연쇄 횟수
	public int _count = 0;
	
	// 피해
	public float _damage = 0f;

	// 가장 가까운걸 타겟으로 잡는다.
	RaycastHit2D[] hits;
	
	// 연쇄 전에 화면 범위 밖으로 나가는것을 최대 n회 무작위 방향탄으로 대응한다.
	private static readonly int retryMaxCount = 1;
	/// <summary>
	/// Only Clear refills this, so one bullet gets at most retryMaxCount retries over its life.
	/// </summary>
	private int retryCount = retryMaxCount;

	// 방향을 유지하는 시간
	private static readonly float randomDirMaintainTime = 0.5f;
	// 리트라이시에 무작위방향을 유지하는 시간
	private float retryRandomDirMaintainTime = 0.2f;

	// 무작위 방향체크
	private bool isRandomDirection = false;
	// 무작위 방향 지속시간
	private float randomDirTime = 0f;
	private float randomDirUsingTime = 0f;
	// 무작위 방향의 위치
	private Vector3 randomDir = Vector3.zero;
	// 이전 타겟
	private Transform _prevTrans = null;
 
	public override void Clear()
	{
		this._count = 0;
		retryCount = retryMaxCount;
		randomDirTime = 0;
		randomDirUsingTime = 0;
		randomDir = Vector3.zero;
		isRandomDirection = false;
		_prevTrans = null;
	}
  
	public void randomDirection()
	{
		isRandomDirection = true;
		
		randomDir.x = Random.Range( -1.0f , 1.0f );
		// Fixing y at 1 before normalizing keeps the drift within 45 degrees of straight up; x =
		// -1 gives (-0.707, 0.707).
		randomDir.y = 1;
		
		randomDir.Normalize();
		
		randomDirTime = randomDirMaintainTime;
	}
	
	void Update()
	{
		if( isRandomDirection )
		{
			_transform.position += randomDir * bulletSpeed * Time.deltaTime; 
			randomDirUsingTime += Time.deltaTime;
			
			// When no target is found, the timer is zeroed, so the bullet keeps drifting the same
			// way and searches again after each interval.
			if( randomDirTime < randomDirUsingTime )
			{
				if( findTarget() )
				{
					isRandomDirection = false;
				}
				else
				{
					randomDirUsingTime = 0;
				}
			}
			
			return;
		}
		
		if( _target == null || _targetObj.activeSelf == false )
		{
			if( findTarget() == false ) 
			{
				if( retry() == true ) return;
				
				_bullet.Close();
			}
		}
		
		if( 0 < this._count )
		if( _target != null )
		{
			Vector3 dir = Vector3.Normalize( _target.position - _transform.position );
			_transform.position += dir * bulletSpeed * Time.deltaTime;
		}
		
		// This skips the target just hit, so a single target is not damaged again on the frame the
		// chain moves on.
		if( _prevTrans != _target )
		if( Vector2.Distance( _target.position , _transform.position ) < 1 )
		{
			R_NpcStatus status = _target.GetComponent<R_NpcStatus>();
			if( status )
				status.Hurt( _damage , -1 , -1 );
			
			_count--;
			_bullet.PlayExplosion(null);

			if( findTarget() == false ) // 폭발하기전에 찾아본다.
			{
				if( retry() == true ) return;
				
				_bullet.Close();
			}
		}
	}

	bool retry()
	{
		// Once the chain count is spent, no retry is given and the callers close the bullet.
		if( this._count <= 0 ) return false;
		
		if( 0 < retryCount )
		{
			retryCount--;
			randomDirection();
			
			_prevTrans = null;
			_target = null;
			// This overrides the 0.5 seconds set by randomDirection, so retry drifts last 0.2
			// seconds.
			randomDirTime = retryRandomDirMaintainTime;
			return true;
		}

		return false;
	}
	
	public void setActionInfo( int chainCount , float damage )
	{
		this._count = chainCount;
		this._damage = damage;
	}
	
	bool findTarget()
	{
		if( this._count <= 0 ) return false;

		Vector2 direction = Vector2.up;
		// A circle of radius 20 is swept 10 units upward, covering a wide area around and ahead of
		// the bullet.
		hits = Physics2D.CircleCastAll( _transform.position , 20 , direction , 10.0f , layerMask );
		
		Transform findTrans = null;
		// Starting at int.MaxValue means any real hit counts as closer.
		float findDistance = int.MaxValue;

		for( int i = 0 ; i < hits.Length ; i++ )
		{
			RaycastHit2D hitData = hits[i];
			
			if( hitData.transform.gameObject.activeSelf == false ) continue;
			// The current target is skipped so the chain always moves to a different object.
			if( hitData.transform == _target ) continue;
			if( hitModeCheck( hitData ) == false ) continue;
			
			float findDis = Vector3.Distance( hitData.transform.position , _transform.position );
			
			if( findDis < findDistance )
			{
				findTrans = hitData.transform;
				findDistance = findDis;
			}
		}
		
		if( findTrans != null )
		{
			// The old target becomes _prevTrans so that the contact check in Update ignores it.
			_prevTrans = _target;
			setTarget( findTrans );

			return true;
		}
		
		return false;
	}
}
