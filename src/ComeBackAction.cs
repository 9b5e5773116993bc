/*
 * Drives a boomerang bullet that curves toward its first target with a limited turn per frame and
 * then flies back to the weapon transform it came from. It switches to the weapon when it comes
 * within 2 units of the target, touches the target's collider, or the target is gone or inactive.
 * It recycles itself on reaching the weapon. Clear tells the Weapon_Boomerang that the boomerang
 * has returned and drops the reference, so the notice is sent once per setup.
 */
using UnityEngine;

public class ComeBackAction : WeaponAction
{
	private Weapon_Boomerang _masterComponent;
	// 높을수록 각도가 크다.
	private Vector3 homingDir;
	private float applyAngle = 0;
	/// <summary>
	/// This is a fraction of a full turn: 2π × 0.04 ≈ 0.251 rad, about 14.4 degrees of turning per
	/// frame rather than per second.
	/// </summary>
	private float homingAngle = 0.04f;
	
	public void setActionInfo( Transform _firstTarget , Transform _master , float speed )
	{
		_target = _firstTarget;
		_targetObj = _target.gameObject;
		_masterTransform = _master;
		_masterComponent = _masterTransform.GetComponent<Weapon_Boomerang>();
		
		bulletSpeed = speed;
	}
	
	public override void Clear()
	{
		if( _masterComponent != null )
		{
			_masterComponent.returnBoomerang();
			
			_masterComponent = null;
		}
	}
	
	protected override void directionSetting()
	{
		if( isLeftWeapon == true )
		{
			// The first heading is down and outward, (-1, -2) normalized ≈ (-0.447, -0.894) for
			// the left weapon, and is mirrored for the right.
			homingDir = new Vector3( -1 , -2 ).normalized;
		}
		else
		{
			homingDir = new Vector3( 1 , -2 ).normalized;
		}
	}
	
	void Update()
	{
		if( _target != null )
		{
			MoveHoming( homingDir , bulletSpeed , _target );
			
			// Reaching the target sends the bullet home; reaching the weapon ends its flight.
			if( Vector3.Distance( _target.position , _transform.position ) < 2 )
			{
				if( _target == _masterTransform )
				{
					this.Recycle();
				}
				else
				{
					_target = _masterTransform;
				}
			}
		}

		// 2011.06.03 의심나는부분이 생겨서 추가했다. 무기에게 특정 위치로 가라고 지시했는데
		// 무기의 특수 액션기능 자체에서 빈타겟을 설정하면 무기의 위치가 목표가 되어버린다.
		// 그 상황이 발생한건지 모르겠지만 여튼 타겟에서 빠지고 자기 자신이 노란불처럼
		// 이상하게 풍선처럼 표류하는 현상이 발생하므로, 이 곳에서 한번 검증시킨다.
		// 무기로 되돌아가라고 지시한 경우는 제외시킨다.
		if( _target != _masterTransform )
		if( _target == null || _targetObj.activeSelf == false )
		{
			_target = _masterTransform;
		}
	}

	void OnTriggerStay2D( Collider2D col )
	{
		if( col == null ) return;
		
		// Touching the target's collider turns the bullet back even before the 2-unit distance
		// check does.
		if( col.transform == _target )
		{
			_target = _masterTransform;
		}
	}
	
	private void MoveHoming( Vector3 Dir , float speed , Transform target )
	{
		// homingDir carries the last heading scaled by speed, so this vector has length speed.
		Vector3 currentVector = Dir * speed;
		
		Vector3 curPos = _transform.position;
		Vector3 targetPos = _target.position;
		
		Vector3 maxLeft = currentVector;
		
		Vector3 todirTarget = targetPos - curPos;
		todirTarget.z = 0;
		float todirMagnitue = todirTarget.magnitude;
		
		// The scaling is cancelled by Normalize, so this yields a unit vector toward the target,
		// or zero when the bullet sits exactly on it.
		if( todirMagnitue != 0 )
		{
			todirTarget.x *= speed / todirMagnitue;
			todirTarget.y *= speed / todirMagnitue;
			
			todirTarget.Normalize();
		}
		else
		{
			todirTarget = Vector3.zero;
		}
		
		float radianValue = (2 * Mathf.PI) * homingAngle;
		float cosValue = Mathf.Cos( radianValue );
		float sinValue = Mathf.Sin( radianValue );
		
		maxLeft = Vector3.zero;
		// maxLeft is the heading turned counterclockwise by the maximum turn angle.
		maxLeft.x = cosValue*currentVector.x - sinValue*currentVector.y;
		maxLeft.y = sinValue*currentVector.x + cosValue*currentVector.y;
		maxLeft.Normalize();
		
		Vector3 maxRight2;
		
		float t;
		// Comparing the dot products tells whether the target lies inside the turn cone. With
		// speed 10, d ≈ 10 × cos 14.4° ≈ 9.69, so t ≥ 9.69 means the bullet can aim straight at
		// the target.
		t = currentVector.x*todirTarget.x + currentVector.y*todirTarget.y;
		
		float d;
		d = currentVector.x*maxLeft.x + currentVector.y*maxLeft.y;
		
		if( t >= d )
		{
			currentVector = todirTarget;
		}
		else
		{
			maxRight2 = Vector3.zero;
			// maxRight2 is the same turn applied clockwise.
			maxRight2.x = cosValue*currentVector.x + sinValue*currentVector.y;
			maxRight2.y = -sinValue*currentVector.x + cosValue*currentVector.y;
			maxRight2.Normalize();
			
			Vector3 targetVector = new Vector3( targetPos.x - curPos.x , targetPos.y - curPos.y );
			// Outside the cone, the bullet takes whichever turn limit points more toward the
			// target.
			t = targetVector.x*maxLeft.x + targetVector.y*maxLeft.y;
			d = targetVector.x*maxRight2.x + targetVector.y*maxRight2.y;
			
			if( t >= d )
			{
				currentVector = maxLeft;
			}
			else
			{
				currentVector = maxRight2;
			}
		}
		
		currentVector.Normalize();

		_transform.position += currentVector * speed * Time.deltaTime;
	
		// The new heading is stored for the next frame's turn limit.
		homingDir = currentVector * speed;
		float angle = Vector3.Angle( Vector3.up , homingDir );
		
		if( angle == applyAngle ) return;
		applyAngle = angle;
		
		Quaternion quat;
		quat = new Quaternion();
		// Vector3.Angle returns 0 to 180 without a sign, so the x sign picks the rotation
		// direction to face travel.
		if( homingDir.x < 0 )
		{
			quat.eulerAngles = new Vector3( 0 , 0 , angle );
		}
		else
		{
			quat.eulerAngles = new Vector3( 0 , 0 , -angle );
		}
		
		_transform.rotation = quat;
	}
}
