/*
 * Fires straight volleys from up to five barrels laid out in a row along x. Each cycle, teamFire
 * starts onceFire for the barrels flagged true in bulletTeamRed, waits teamRedDelay, then starts
 * the rest, so each volley comes in two staggered waves. Every bullet travels along
 * defaultDirection at bulletSpeed.
 */
using UnityEngine;
using System.Collections;

public class Weapon_R_gatling : CharacterWeaponBase
{
	Vector3[] bulletLocalPosition;
	/// <summary>
	/// With grade 5, barrels 0, 3 and 4 (the centre and the outer pair at x ±1.0) fire first, and
	/// barrels 1 and 2 (the inner pair at ±0.5) follow. Only the first grade entries are read.
	/// </summary>
	readonly bool[] bulletTeamRed = new bool[] { true , false , false , true , true };
	float positionXInterval = 0.5f;
	float teamRedDelay = 0.1f;										// 赤組が発射して、黒組が発射するまでの時間

	protected override void settingAfterProc()
	{
		if( _weaponId == -1 && !usingTestMode )
			return;

		setBulletLocalPosition();

		StartCoroutine( "bulletFire" );
	}

	protected override IEnumerator bulletFire()
	{
		float curTime = 0;

		while( true )
		{
			StartCoroutine( "teamFire" );

			curTime = 0;
			while( curTime <= _baseInfo.cycleInterval )
			{
				curTime += Time.deltaTime;
				yield return 0;
			}
		}
	}

	IEnumerator teamFire()
	{
		for( int i = 0 ; i < _baseInfo._grade ; i++ )
		{
			if( bulletTeamRed[ i ] ){
				StartCoroutine( "onceFire" , i );
			}
		}

		// 赤が弾発射したから、黒が弾を打つまでの時間
		yield return new WaitForSeconds( teamRedDelay );

		for( int i = 0 ; i < _baseInfo._grade ; i++ )
		{
			if( ! bulletTeamRed[ i ] ){
				StartCoroutine( "onceFire" , i );
			}
		}

	}

	IEnumerator onceFire( int localIndex )
	{
		int simultaneouslyCount = _baseInfo.simultaneouslyCount;
		int count = _baseInfo.cycleBulletCount;
		float curTime = 0;

		// Each barrel keeps its own offset for the whole burst.
		Vector3 bulletPos = bulletLocalPosition[ localIndex ];

		for( int i = 0 ; i < count ; i++ )
		{
			WeaponBullet refComponent = makeBullet( _transform.position + bulletPos );
			if( refComponent )
			{
				if( StoreHouse.In.bulletHouse != null )
					refComponent.transform.parent = StoreHouse.In.bulletHouse.transform;
				refComponent.setBulletMoveInfo( defaultDirection , _baseInfo.bulletSpeed );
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
			}
		}
	}

	void setBulletLocalPosition()
	{
		// Sized by weaponGradeMax. A grade outside 1 to 5 matches no case and leaves every offset
		// at zero.
		bulletLocalPosition = new Vector3[ weaponGradeMax ];

		float leftRight = 1;
		// When index is 0, all offsets are mirrored in x.
		if( index == 0 ){
			leftRight *= -1;
		}

		// Offsets are symmetric with spacing positionXInterval. Grade 4 gives x = +0.25, -0.25,
		// +0.75 and -0.75 for barrels 0 to 3, before mirroring.
		switch( _baseInfo._grade )
		{
			case 1:
				bulletLocalPosition[ 0 ] = Vector3.zero;
				break;
			case 2:
				bulletLocalPosition[ 0 ] = Vector3.right * positionXInterval * 0.5f * leftRight;
				bulletLocalPosition[ 1 ] = Vector3.left * positionXInterval * 0.5f * leftRight;
				break;
			case 3:
				bulletLocalPosition[ 0 ] = Vector3.zero;
				bulletLocalPosition[ 1 ] = Vector3.right * positionXInterval * 1f * leftRight;
				bulletLocalPosition[ 2 ] = Vector3.left * positionXInterval * 1f * leftRight;
				break;
			case 4:
				bulletLocalPosition[ 0 ] = Vector3.right * positionXInterval * 0.5f * leftRight;
				bulletLocalPosition[ 1 ] = Vector3.left * positionXInterval * 0.5f * leftRight;
				bulletLocalPosition[ 2 ] = Vector3.right * positionXInterval * 1.5f * leftRight;
				bulletLocalPosition[ 3 ] = Vector3.left * positionXInterval * 1.5f * leftRight;
				break;
			case 5:
				bulletLocalPosition[ 0 ] = Vector3.zero;
				bulletLocalPosition[ 1 ] = Vector3.right * positionXInterval * 1f * leftRight;
				bulletLocalPosition[ 2 ] = Vector3.left * positionXInterval * 1f * leftRight;
				bulletLocalPosition[ 3 ] = Vector3.right * positionXInterval * 2 * leftRight;
				bulletLocalPosition[ 4 ] = Vector3.left * positionXInterval * 2 * leftRight;
				break;
		}
	}

}
