/*
 * Throws a fan of returning bullets and throws again only once all of them are back. cycleCount
 * counts the bullets in hand: onceFire spends one per bullet, and returnBoomerang adds one back,
 * capped at maxCycleCount. bulletFire fires only with a full count, polls each fixed update until
 * the count is full again, then waits cycleInterval.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Weapon_Talon : CharacterWeaponBase
{
	float angle = 5f;
	float targetDistance = 35f;
	int cycleCount;
	int maxCycleCount;

	protected override void settingAfterProc()
	{
		if( _weaponId == -1 && !usingTestMode )
			return;

		cycleCount = _baseInfo.cycleBulletCount;
		maxCycleCount = _baseInfo.cycleBulletCount;
		StartCoroutine( "bulletFire" );
	}

	protected override IEnumerator bulletFire()
	{
		float curTime = 0;
		float waitCheckTime = 0;

		while( true )
		{
			// 弾がもう無いとき打てる
			if( maxCycleCount <= cycleCount )
				onceFire();

			// 弾が０じゃないとき抜けられない
			while( maxCycleCount != cycleCount )
			{
				yield return new WaitForFixedUpdate();
			}

			curTime = 0;
			while( curTime <= _baseInfo.cycleInterval )
			{
				curTime += Time.deltaTime;
				yield return 0;
			}
		}
	}

	void onceFire()
	{
		// 最初の距離
		Vector3 addPos = defaultDirection * targetDistance;
		// The throw distance is cut when 42 minus the weapon's y is below targetDistance. At y =
		// 20, 22 < 35, so the distance becomes 42 - 20 - 5 = 17.
		if( 42 - _transform.position.y < targetDistance )
		{
			addPos = defaultDirection * ( 42 - _transform.position.y - 5 );
		}


		int bulletNum = maxCycleCount;
		Vector2[] vec = new Vector2[ bulletNum ];
		InitNwayBullets( addPos , angle , bulletNum , vec );
		for( int i = 0 ; i < bulletNum ; i++ ){
			cycleCount--;
			Quaternion q;
			q = new Quaternion();
			// The rotation is the angle from up, taken as positive about z when the offset points
			// left.
			float bulletAngle = Vector3.Angle( Vector3.up , vec[ i ] );
			if( vec[ i ].x < 0 )
				q.eulerAngles = new Vector3( 0f , 0f , bulletAngle );
			else
				q.eulerAngles = new Vector3( 0f , 0f , -bulletAngle );
			WeaponBullet refComponent = makeBullet( _transform.position , q );
			if( StoreHouse.In.bulletHouse != null )
				refComponent.transform.parent = StoreHouse.In.bulletHouse.transform;
			if( refComponent )
			{
				refComponent.bulletDamage = getDamage();
				refComponent.burstEffectKind = characterBulletBurstKinds.Default;
				refComponent.setPierceData( _baseInfo.pierceCount , _baseInfo.pierceReduceDamageRate );
				refComponent.setMaster( _transform );
				refComponent.actionHasDestory = true;
				refComponent.doNotDestoryRemover = true;

				TalonAction actionComponent = refComponent.GetComponent<TalonAction>();
				if( actionComponent )
				{
					// Each TalonAction gets the weapon position plus its fan offset as its target.
					Vector3 pos = _transform.position + new Vector3( vec[ i ].x , vec[ i ].y );
					actionComponent.setActionInfo( pos , _transform , _baseInfo.bulletSpeed );
				}
			}
		}// for int i
	}

	public void returnBoomerang()
	{
		cycleCount++;
		if( maxCycleCount < cycleCount )
			cycleCount = maxCycleCount;
	}

	bool hitCheck( RaycastHit2D _hit )
	{
		if( !_hit )		return false;
		// Only hits tagged as NPC count.
		if( !_hit.transform.CompareTag( c_gameTag.Npc ) )		return false;
		return true;
	}
}
