/*
 * Moves a bullet along joined half-circles in a snaking path. theta advances by omega ×
 * bulletSpeed per second. After a sweep of π, the centre jumps two radii ahead, omega reverses and
 * theta resets. For Enemy tags, _direction is -1, which mirrors the pattern downward. A radius of
 * 0 stops all movement.
 */
using UnityEngine;

public class RadiusAction : WeaponAction
{
	// 반지름
	public float _radius;

	// 각속도
	private float _omega;
	private float _originTheta;
	// 시간에 따른 각도
	private float _theta;
	// 중심
	public Vector2 _circleCenter;
	
	// 방향
	private float _direction = 1;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		// These reset on each enable, while _direction resets in Clear and _originTheta only in
		// setActionInfo.
		_radius = 0;
		_omega = 0;
		_theta = 0;
		_circleCenter = Vector2.zero;
	}

	public override void Clear()
	{
		_direction = 1;
	}
	
	void Update()
	{
		if( _radius == 0 ) return;
		
		// This checks for a completed half turn, measured as the distance from the starting angle.
		if( Mathf.PI <= Mathf.Abs( (_theta - _originTheta) ) )
		{
			// With radius 2, the centre moves 4 units; the new half-circle starts at theta -π/2,
			// which is where the old one ended, so the path stays continuous.
			_circleCenter.y += ( _radius + _radius ) * _direction;
			_omega *= -1;
			_theta = _originTheta;
		}
		
		_transform.position = getNextRadiusPos( _circleCenter , ref _theta , _radius , _omega );
	}
	
	public void setActionInfo( float radius , float omega , gameTag getTag )
	{
		_radius = radius;
		
		// 위치 초기화 
		_omega = Mathf.Deg2Rad * omega;
		// -90로 x 값은 0이며, y 값이 radius 만큼 앞 쪽에 위치 하게 된다.
		_theta = -( Mathf.PI / 2 );
		
		_originTheta = _theta;
		
		if( getTag == gameTag.Enemy )
		{
			_direction = -1.0f;
		}
		
		// Offsetting the centre by one radius puts the theta -π/2 point at the start: from (0, 0)
		// with r = 2, the centre is (0, 2) and the first position is (0, 0).
		_circleCenter = _transform.position + ( Vector3.up * _radius * _direction );
	}
	
	// theta : 시간에 따른 각도
	private Vector3 getNextRadiusPos( Vector2 center , ref float theta , float radius , float omega )
	{
		Vector3 pos = Vector3.zero;
		theta = theta + omega * Time.deltaTime * bulletSpeed;
		
		pos.x = center.x + ( radius * Mathf.Cos( theta ) ) * _direction;
		pos.y = center.y + ( radius * Mathf.Sin( theta ) ) * _direction;
		
		return pos;		
	}
}
