/*
 * Every cycleInterval starts a burst that spawns cycleBulletCount bullets at the weapon position
 * plus weaponBulletCenterPos, grouped by simultaneouslyCount with bulletInterval waits. No move
 * direction is set here; bulletSpeed is handed to each bullet's bluePrickleAction instead.
 */
using UnityEngine;
using System.Collections;

public class Weapon_R_expand : CharacterWeaponBase
{
	Vector3 weaponBulletCenterPos = Vector3.zero;

	protected override void settingAfterProc()
	{
		if( _weaponId == -1 && !usingTestMode )
			return;

		// Mirrors the spawn offset for the right weapon. With the zero default, this changes
		// nothing.
		if( ! isLeftWeapon )
			weaponBulletCenterPos.x *= -1f;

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
		int simultaneouslyCount = _baseInfo.simultaneouslyCount;
		int count = _baseInfo.cycleBulletCount;
		float curTime = 0;
		for( int i = 0 ; i < count ; i++ )
		{
			WeaponBullet refComponent = makeBullet( _transform.position + weaponBulletCenterPos );
			if( refComponent )
			{
				if( StoreHouse.In.bulletHouse != null )
					refComponent.transform.parent = StoreHouse.In.bulletHouse.transform;
				refComponent.bulletDamage = getDamage();
				refComponent.burstEffectKind = characterBulletBurstKinds.Default;

				bluePrickleAction actionComponent = refComponent.GetComponent<bluePrickleAction>();
				if( actionComponent )
				{
					// A bullet without a bluePrickleAction receives no speed.
					actionComponent.setActionInfo( _baseInfo.bulletSpeed );
				}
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
