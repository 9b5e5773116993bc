/*
 * Every cycleInterval starts a burst of cycleBulletCount piercing bullets flying along
 * defaultDirection, grouped by simultaneouslyCount with bulletInterval waits. Spawn points
 * alternate between the entries of posList, placing arrows half a unit to either side of the
 * weapon.
 */
using UnityEngine;
using System.Collections;

public class Weapon_arrow : CharacterWeaponBase
{
	// 矢の軌道
	Vector3[] posList = new Vector3[] {
		new Vector3( -0.5f , 0,0 )
		, new Vector3( 0.5f , 0 ,0 )
	};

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
			while( curTime <= _baseInfo.cycleInterval )
			{
				curTime += Time.deltaTime;
				yield return 0;
			}
		}
	}

	IEnumerator onceFire()
	{
		float curTime = 0;
		int bulletPosNum = 0;
		int simultaneouslyCount = _baseInfo.simultaneouslyCount;

		Vector3 bulletPos = Vector3.zero;

		for( int i = 0 ; i < _baseInfo.cycleBulletCount ; i++ )
		{
			bulletPos = Vector3.zero;
			// bulletPosNum cycles through posList. With cycleBulletCount 3 the offsets are x =
			// -0.5, +0.5, -0.5, so consecutive arrows alternate sides.
			if( posList != null && bulletPosNum < posList.Length )
				bulletPos = posList[ bulletPosNum ];

			WeaponBullet refComponent = makeBullet( _transform.position + bulletPos );
			bulletPosNum++;
			// Wrapping at posList.Length keeps the index in range for the next arrow.
			if( bulletPosNum == posList.Length )	bulletPosNum = 0;

			if( StoreHouse.In.bulletHouse != null )
				refComponent.transform.parent = StoreHouse.In.bulletHouse.transform;
			if( refComponent )
			{
				refComponent.setBulletMoveInfo( defaultDirection , _baseInfo.bulletSpeed );
				refComponent.bulletDamage = getDamage();
				refComponent.burstEffectKind = characterBulletBurstKinds.Default;
				refComponent.setPierceData( _baseInfo.pierceCount , _baseInfo.pierceReduceDamageRate );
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
			}
		}// cycleBulletCount
	}
}
