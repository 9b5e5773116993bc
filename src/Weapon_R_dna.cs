/*
 * Fires grade bullet streams in a narrow fan. settingAfterProc computes grade points on an arc
 * around weaponCenterPos, then derives each point's outward direction and matching rotation.
 * bulletFire starts one onceFire per point every cycleInterval. Bullets spawn at the weapon's own
 * position with that rotation and direction, so the arc points decide only the angles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Weapon_R_dna : CharacterWeaponBase
{
	Vector3[] bulletLocalPosition;
	Vector3[] bulletDirectionArray;
	Quaternion[] bulletDirectionAngleArray;
	Vector3 weaponCenterPos = new Vector3( -1f , -8f );
	float weaponIntervalDegree = 5f;
	float weaponRadius = 4f;

	protected override void settingAfterProc()
	{
		if( _weaponId == -1 && !usingTestMode )
			return;

		// Must run before getBulletDirection, which reads both the points and weaponCenterPos
		// after the right-hand mirroring done here.
		getLocalPosition( _baseInfo._grade );
		getBulletDirection();

		StartCoroutine( "bulletFire" );
	}

	protected override IEnumerator bulletFire()
	{
		float curTime = 0;
		while( true )
		{
			for( int i = 0 ; i < _baseInfo._grade ; i++ )
			{
				StartCoroutine( "onceFire" , i );
			}

			curTime = 0;
			while( curTime <= _baseInfo.cycleInterval )
			{
				curTime += Time.deltaTime;
				yield return 0;
			}
		}
	}

	IEnumerator onceFire( int localIndex )
	{
		int simultaneouslyCount = _baseInfo.simultaneouslyCount;
		int count = _baseInfo.cycleBulletCount;
		float curTime = 0;

		for( int i = 0 ; i < count ; i++ )
		{
			WeaponBullet refComponent = makeBullet( _transform.position , bulletDirectionAngleArray[ localIndex ] );
			if( refComponent )
			{
				if( StoreHouse.In.bulletHouse != null )
					refComponent.transform.parent = StoreHouse.In.bulletHouse.transform;

				refComponent.setBulletMoveInfo( bulletDirectionArray[ localIndex ] , _baseInfo.bulletSpeed );
				refComponent.bulletDamage = getDamage();
			}

			// 同時に撃つ弾の数
			simultaneouslyCount--;
			if( simultaneouslyCount <= 0 )
			{
				if( 0 < _baseInfo.bulletInterval )
				{
					// 再設定
					simultaneouslyCount = _baseInfo.simultaneouslyCount;

					// mutiBulletIntervalの時間、次の弾の発射をずらす
					curTime = 0;
					while( curTime <= _baseInfo.bulletInterval )
					{
						curTime += Time.deltaTime;
						yield return 0;
					}
				}
			}// if( simultaneouslyCount <= 0 )
		}
	}

	void getLocalPosition( int grade )
	{
		if( bulletLocalPosition == null )
		{
			// Allocated only once, using the grade of the first call.
			bulletLocalPosition = new Vector3[ grade ];
		}

		float LeftRightDirection = 1;
		if( ! isLeftWeapon ){
			LeftRightDirection = -1;
			// Mirrors the centre for the right weapon. Each further call would flip it again.
			weaponCenterPos.x *= -1;
		}

		float currentRadian = Mathf.PI * 0.5f;											// 1/4円から始めたい
		// Steps 5 degrees per point, counterclockwise for the left weapon and clockwise for the
		// right. Example, left weapon, grade 3: angles of 90, 95 and 100 degrees give points of
		// about (-1, -4), (-1.35, -4.02) and (-1.69, -4.06) around the centre (-1, -8).
		float intervalRadian = Mathf.Deg2Rad * weaponIntervalDegree * LeftRightDirection;

		// bulletLocalPosition の　配列分回す（配列を渡さないとき怖くて出来ない
		for( int i = 0 ; i < grade ; i++ )
		{
			// 中心点を求める。

			Vector3 pos = Vector3.zero;
			pos.x = weaponCenterPos.x + ( Mathf.Cos( currentRadian ) * weaponRadius );
			pos.y = weaponCenterPos.y + Mathf.Sin( currentRadian ) * weaponRadius;
			bulletLocalPosition[ i ] = pos;

			currentRadian += intervalRadian;
		}// for( int i = 0 ; i < grade ; i++ )
	}// function getLocalPosition

	void getBulletDirection()
	{
		if( bulletLocalPosition == null )
			return;

		bulletDirectionArray = new Vector3[ bulletLocalPosition.Length ];
		for( int i = 0 ; i < bulletLocalPosition.Length ; i++ )
		{
			// Each direction is the unit vector from the centre to its point.
			Vector3 dir = bulletLocalPosition[ i ] - weaponCenterPos;
			dir.z = 0;
			
			bulletDirectionArray[ i ] = dir.normalized;
		}
		bulletDirectionAngleArray = new Quaternion[ bulletDirectionArray.Length ];
		for( int i = 0 ; i < bulletDirectionArray.Length ; i++ )
		{
			bulletDirectionAngleArray[ i ] = new Quaternion();
			// Signed z rotation from up. The 95-degree point has a direction angle of 5 with x
			// below 0, so z = +5; a rightward direction gets a negative z.
			float angle = Vector3.Angle( Vector3.up , bulletDirectionArray[ i ] );
			if( bulletDirectionArray[ i ].x < 0 )
				bulletDirectionAngleArray[ i ].eulerAngles = new Vector3( 0f , 0f , angle );
			else
				bulletDirectionAngleArray[ i ].eulerAngles = new Vector3( 0f , 0f , -angle );
		}
	}// function getBulletDirection
}
