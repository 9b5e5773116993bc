/*
 * Every cycleInterval starts a burst of cycleBulletCount piercing bullets fired along
 * defaultDirection, grouped by simultaneouslyCount with bulletInterval waits. The spawn point is
 * captured once, at the start of the burst, so bullets fired after a wait still appear where the
 * weapon was when the burst began.
 */
using UnityEngine;
using System.Collections;

public class Weapon_SupersonicWave : CharacterWeaponBase
{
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
		float curTime = 0f;
		int simultaneouslyCount = _baseInfo.simultaneouslyCount;
		Vector3 startPosition = _transform.position;
		// The count is read again from _baseInfo on every pass of the loop.
		for( int i = 0 ; i < _baseInfo.cycleBulletCount ; i++ )
		{
			WeaponBullet refComponent = makeBullet( startPosition );
			if( StoreHouse.In.bulletHouse != null )
				refComponent.transform.parent = StoreHouse.In.bulletHouse.transform;;
			if( refComponent )
			{
				refComponent.setBulletMoveInfo( defaultDirection , _baseInfo.bulletSpeed );
				refComponent.bulletDamage = getDamage();
				refComponent.burstEffectKind = characterBulletBurstKinds.Default;
				refComponent.setPierceData( _baseInfo.pierceCount , _baseInfo.pierceReduceDamageRate );

				SupersonicWaveAction actionComponent = refComponent.GetComponent<SupersonicWaveAction>();
				// The first argument shrinks by 0.2 per bullet: with cycleBulletCount 3, bullets
				// 0, 1 and 2 get 0.6, 0.4 and 0.2.
				actionComponent.setActionInfo( 0.2f * ( _baseInfo.cycleBulletCount - i ) , 1 );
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
