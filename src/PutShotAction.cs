/*
 * Drives a carrier bullet that flies up while spinning 360 degrees per second. setActionInfo
 * spawns cycleBulletCount child bullets spaced evenly around the carrier at radius 1. Each child
 * gets damage, a burst effect and pierce data, and is ordered to MoveRadius outward up to a
 * grade-based maximum radius. Because the children are parented to the carrier, they travel and
 * spin with it.
 */
using UnityEngine;

public class PutShotAction : WeaponAction
{
	private WeaponBullet _bulletPrefab;
	private int _count;
	private float maxRadius;
	private float _damage;
	
	// 반지름 적용 테이블
	private float[] radiusTable = new float[]{ 1 , 2 , 3 , 4 , 5 };
 	
	// 반지름
	private readonly float _radius = 1.0f;
	private characterBulletBurstKinds bulletBurstKind;
	private int pierceCount = 0;
	private float pierceReduceDamageRate = 0;

	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	void Update()
	{
		// 살아있는 동안 탄을 전진시킨다.
		_transform.position += Vector3.up * bulletSpeed * Time.deltaTime; 
		_transform.Rotate( Vector3.forward * 360.0f * Time.deltaTime );
	}

	public void setActionInfo( WeaponBullet bulletPrefab , weaponBaseInfo info , float damage , characterBulletBurstKinds bulletBurstKind )
	{
		_bulletPrefab = bulletPrefab;
		_count = info.cycleBulletCount;
		// Grades 1 to 5 map to radii 1 to 5, so grade 3 gives 3; any grade outside that range
		// indexes past the table.
		maxRadius = radiusTable[info._grade - 1];
		pierceCount = info.pierceCount;
		pierceReduceDamageRate = info.pierceReduceDamageRate;
		_damage = damage;
		this.bulletBurstKind = bulletBurstKind;

		makeBullet();
	}

	private void makeBullet()
	{
		// With a count of 4 the step is 90 degrees (1.5708 rad), placing bullets at 0, 90, 180 and
		// 270 degrees.
		float angle = 360f / _count;
		angle = Mathf.Deg2Rad * angle;
		
		for( int i = 0 ; i < _count ; i++ )
		{
			WeaponBullet bullet = _bulletPrefab.Spawn();
			bullet.transform.parent = _transform;
			
			Vector3 position = Vector3.zero;
			position.x = _transform.position.x + _radius * Mathf.Cos( angle * i );
			position.y = _transform.position.y + _radius * Mathf.Sin( angle * i );
			
			bullet.transform.position = position;
			
			if( bullet )
			{
				bullet.bulletDamage = _damage;
				bullet.burstEffectKind = bulletBurstKind;
				bullet.setPierceData( pierceCount , pierceReduceDamageRate );

				WeaponSpecialAction special = bullet.GetComponent<WeaponSpecialAction>();
				special.Order( WeaponSpecialActionType.MoveRadius );
				// Because the parent is set before the position, localPosition is the offset in
				// the carrier's frame, and normalizing it gives that bullet's outward direction.
				special.setRadius( bullet.transform.localPosition.normalized , maxRadius );
			}
		}
	}
}
