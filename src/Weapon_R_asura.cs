/*
 * Fires bursts of bullets scattered at random around the weapon, and sets each one to pierce and
 * to run its asuraAction. settingAfterProc starts the endless bulletFire loop, which launches one
 * onceFire coroutine per cycle, so a burst that lasts longer than cycleInterval overlaps the next
 * one. createBullet separately builds five such bullets as children of the weapon and keeps their
 * actions in weaponBulletList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Weapon_R_asura : CharacterWeaponBase
{
	private List<asuraAction> weaponBulletList;

	protected override void settingAfterProc()
	{
		if( _weaponId == -1 && !usingTestMode )
			return;

		StartCoroutine( "bulletFire" );
	}

	protected override IEnumerator bulletFire()
	{
		float curTime = 0;
		while( true )
		{
			StartCoroutine( "onceFire" );

			curTime = 0;
			// The <= test makes the wait last at least one frame, even when cycleInterval is 0.
			while( curTime <= _baseInfo.cycleInterval )
			{
				curTime += Time.deltaTime;
				yield return 0;
			}
		}
	}

	IEnumerator onceFire()
	{
		int simultaneouslyCount = _baseInfo.simultaneouslyCount;
		int count = _baseInfo.cycleBulletCount;
		float curTime = 0;
		for( int i = 0 ; i < count ; i++ )
		{
			// Offsets fall in a 6 by 6 square centred on the weapon.
			float x = Random.Range( -3f , 3f );
			float y = Random.Range( -3f , 3f );
			WeaponBullet refComponent = makeBullet( _transform.position + new Vector3( x , y ) );
			if( refComponent )
			{
				if( StoreHouse.In.bulletHouse != null )
					refComponent.transform.parent = StoreHouse.In.bulletHouse.transform;

				refComponent.bulletDamage = getDamage();
				refComponent.actionHasDestory = true;
				refComponent.doNotDestoryRemover = true;
				refComponent.isExplosionColliderPosition = true;
				refComponent.setPierceData( _baseInfo.pierceCount , _baseInfo.pierceReduceDamageRate );

				asuraAction actionComponent = refComponent.GetComponent<asuraAction>();
				if( actionComponent )
				{
					actionComponent.runAction();
				}
			}

			// 同時に撃つ弾の数
			simultaneouslyCount--;
			// Example: simultaneouslyCount 2 with cycleBulletCount 5 fires groups of 2, 2 and 1,
			// waiting bulletInterval after the 2nd and 4th bullet. If bulletInterval is 0 or less,
			// the counter only goes negative and the whole burst spawns in one frame.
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
			}
		}// cycleBulletCount
	}

	void createBullet()
	{
		weaponBulletList = new List<asuraAction>();
		for( int i = 0 ; i < 5 ; i++ )
		{
			WeaponBullet refComponent = makeBullet( _transform.position );
			if( refComponent )
			{
				refComponent.transform.parent = _transform;
				refComponent.bulletDamage = getDamage();
				refComponent.actionHasDestory = true;
				refComponent.doNotDestoryRemover = true;
				refComponent.isExplosionColliderPosition = true;
				refComponent.setPierceData( _baseInfo.pierceCount , _baseInfo.pierceReduceDamageRate );

				asuraAction actionComponent = refComponent.GetComponent<asuraAction>();
				if( actionComponent )
				{
					weaponBulletList.Add( actionComponent );
				}
			}
		}
	}
}
