/*
 * Surrounds the weapon with grade mushroom sub-units on a circle and fires aimed bullets from them
 * at the target that raycastHitNpc ranks first. settingAfterProc must keep its order:
 * getWeaponPosition fills the offsets, the prefab is loaded, sortieMushroom spawns the sub-units
 * into weaponSubList, and only then does bulletFire start a new onceFire burst every
 * cycleInterval. teamFire and the three-argument onceFire form a second path, which fires from
 * mushroomList in two staggered groups for as long as fireContinue stays true for that slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Weapon_R_autoAiming : CharacterWeaponBase
{
	RaycastHit2D[] hits;
	List<hitNpc> hitedList;
	/// <summary>
	/// Group per sub-unit index: true entries fire first and false entries fire teamRedDelay
	/// seconds later. Only the first grade entries are read.
	/// </summary>
	readonly bool[] bulletTeamRed = new bool[] { true , false , true , false , true };
	DistanceComparerOfHitNpc distanceSort;
	MushroomAction mushroomPrefab;
	List<Transform> mushroomList;
	Vector3[] weaponLocalPosition;
	List<Transform> weaponSubList;
	Transform hit;
	float standardAngle = 60f;
	float maxAngle = 180f + 30f;
	float teamRedDelay = 0.1f;									// 赤組が発射して、黒組が発射するまでの時間
	/// <summary>
	/// Per-slot run flags. teamFire loops, and its bursts keep firing, only while their slot is
	/// true.
	/// </summary>
	bool[] fireContinue = new bool[3];
	float weaponSubRotateSpeed = 1;

	protected override void settingAfterProc()
	{
		if( _weaponId == -1 && !usingTestMode )
			return;

		// 子機を配置する位置を求める
		getWeaponPosition( _baseInfo._grade , 2f );

		// 子機をプーリングする
		mushroomPrefab = ManagedAssetManager.getAsset( "Core_1001" , typeof( MushroomAction ) ) as MushroomAction;

		// 子機の配置
		sortieMushroom();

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

		Vector3 bulletPos = Vector3.zero;

		for( int i = 0 ; i < count ; i++ )
		{
			// 子機の数だけ回るはず
			int index = i;
			// Sub-units are used in turn: with 3 sub-units and 5 bullets the indices are 0, 1, 2,
			// 0, 1.
			if( weaponSubList.Count <= i )	index = i % weaponSubList.Count;

			// The target is searched again for every bullet. When no target is left, break ends
			// the burst and its remaining bullets are skipped.
			hit = raycastHitNpc();
			if( hit == null || !hit )
				break;
			Vector2 bulletDir = (Vector2)( hit.position - weaponSubList[ index ].position ).normalized;

			WeaponBullet refComponent = makeBullet( weaponSubList[ index ].position );
			if( refComponent )
			{
				if( StoreHouse.In.bulletHouse != null )
					refComponent.transform.parent = StoreHouse.In.bulletHouse.transform;
				refComponent.setBulletMoveInfo( bulletDir , _baseInfo.bulletSpeed );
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

	IEnumerator teamFire( int fireNum )
	{
		Transform hit = null;

		while( fireContinue[ fireNum ] )
		{
			// Each group re-targets just before it fires, so the second group may aim somewhere
			// else.
			hit = raycastHitNpc();

			for( int i = 0 ; i < _baseInfo._grade ; i++ )
			{
				if( bulletTeamRed[ i ] )
				{
					StartCoroutine( onceFire( i , hit , fireNum ) );
				}
			}

			// 赤が弾発射したから、黒が弾を打つまでの時間
			yield return new WaitForSeconds( teamRedDelay );

			hit = raycastHitNpc();
			for( int i = 0 ; i < _baseInfo._grade ; i++ )
			{
				if( ! bulletTeamRed[ i ] )
				{
					StartCoroutine( onceFire( i , hit , fireNum ) );
				}
			}

			// onceFireの連射間隔が終わるまで待つ
			yield return new WaitForSeconds( _baseInfo.cycleInterval );
		}
	}

	IEnumerator onceFire( int index , Transform hit , int fireNum )
	{
		if( hit == null )
			yield break;
		
		int simultaneouslyCount = _baseInfo.simultaneouslyCount;
		int count = _baseInfo.cycleBulletCount;
		float curTime = 0;

		Vector3 bulletDir = Vector3.up;
		Vector3 hitPos = hit.position;
		hitPos.z = 0;
		
		if( hit != null )
		{
			// The direction is fixed once from the target position with z flattened, so every
			// bullet in this burst flies the same way even if the target moves.
			bulletDir = ( hitPos - mushroomList[ index ].position ).normalized;
		}

		for( int i = 0 ; i < count ; i++ )
		{
			// Both checks run before every bullet, so a removed sub-unit or a cleared slot flag
			// stops the burst midway.
			if( mushroomList.Count <= index )
				yield break;
			if( ! fireContinue[ fireNum ] )
				yield break;
			
			WeaponBullet bulletInstance = makeBullet( mushroomList[ index ].position );
			if( bulletInstance )
			{
				if( StoreHouse.In.bulletHouse != null )
					bulletInstance.transform.parent = StoreHouse.In.bulletHouse.transform;
				bulletInstance.setBulletMoveInfo( bulletDir , _baseInfo.bulletSpeed );
				bulletInstance.bulletDamage = getDamage();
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
				}// if( 0 < _baseInfo.bulletInterval )
			}// if( simultaneouslyCount <= 0 )
		}
	}

	Transform raycastHitNpc()
	{
		if( hitedList == null )		hitedList = new List<hitNpc>();
		hitedList.Clear();

		// レイキャストで攻撃する。
		hits = Physics2D.CircleCastAll(
			_transform.position ,
			30f ,
			Vector2.up ,
			10f ,
			layerMask );

		// The cast sweeps a circle of radius 30 from the weapon 10 units upward against layerMask.
		// Each hit that passes hitCheck is stored with its distance to the weapon.
		for( int i = 0 ; i < hits.Length ; i++ )
		{
			RaycastHit2D hit = hits[ i ];
			if( ! hitCheck( hit ) )		continue;	// NPCじゃない

			// NPCだったらリストに入れていく。
			hitedList.Add( new hitNpc(
				hit.transform ,
				Vector2.Distance( (Vector2)hit.transform.position , (Vector2)_transform.position ) ) );

		}// hits for

		// １個もヒットしていなかった場合はもう終わる
		if( hitedList.Count == 0 )		return null;

		// The comparer is created once and then reused. Sorting is skipped for a single hit, and
		// the first entry is returned.
		if( distanceSort == null )	distanceSort = new DistanceComparerOfHitNpc();
		if( 1 < hitedList.Count )
		{
			// 距離の短い順番に並び替え
			hitedList.Sort( distanceSort );
		}

		// 一番最初の敵だけ殴ればよろしい。
		return hitedList[ 0 ].transform;
	}

	bool hitCheck( RaycastHit2D _hit )
	{
		if( !_hit )		return false;
		if( !_hit.transform.gameObject.activeSelf )		return false;

		// ヒット対象との角度を求める
		Vector2 dir = (Vector2)( ( _hit.transform.position ) - _transform.position ).normalized;
		// Vector2.Angle gives an unsigned value from 0 to 180 degrees, so the side of the target
		// comes from the sign of dir.x.
		float angle = Vector2.Angle( defaultDirection , dir );

		// isLeftWeaponを見て左右どっち枠側かを見る
		if( isLeftWeapon )
		{
			// Left-weapon example: a target 90 degrees off defaultDirection with dir.x below 0
			// passes, since 90 is within maxAngle - standardAngle = 150. The same angle with dir.x
			// above 0 is rejected because it exceeds standardAngle, 60. The right weapon mirrors
			// these limits.
			if( standardAngle < angle && 0 < dir.x )				return false;
			if( maxAngle - standardAngle < angle && dir.x < 0 )	return false;
		}
		else
		{
			if( standardAngle < angle && dir.x < 0 )				return false;
			if( maxAngle - standardAngle < angle && 0 < dir.x )	return false;
		}

		return true;
	}

	void sortieMushroom()
	{
		if( weaponSubList == null )
			weaponSubList = new List<Transform>();

		weaponSubList.Clear();

		// 円形に配置する
		for( int i = 0 ; i < weaponLocalPosition.Length ; i++ )
		{
			Vector3 pos = ( _transform.position + weaponLocalPosition[ i ] );
			MushroomAction instance = mushroomPrefab.Spawn( pos , Quaternion.identity );
			if( instance != null )
			{
				instance.transform.parent = _transform;
				weaponSubList.Add( instance.transform );

				// 見た目上を回させる
				if( isLeftWeapon )
				{
					// Left and right sub-units spin about opposite axes, so the two sides turn in
					// opposite directions.
					instance.rotateAround( Vector3.zero , weaponSubRotateSpeed , Vector3.forward );
				}
				else
				{
					instance.rotateAround( Vector3.zero , weaponSubRotateSpeed , Vector3.back );
				}// if( isLeftWeapon ) :else:
			}
		}// for( int i = 0 ; i < weaponLocalPosition.Length ; i++ )
	}

	/* 円形に配置するための座標を求める
	 */
	void getWeaponPosition( int grade , float weaponRadius )
	{
		weaponLocalPosition = new Vector3[ grade ];

		bool INTERVAL		= false;

		float maxRadian		= Mathf.PI * 2f;
		// Points are spaced evenly, starting from angle 0 because INTERVAL is false. Example:
		// grade 4 with radius 2 on the left weapon gives (2,0), (0,2), (-2,0) and (0,-2); the
		// right weapon negates x, so its first point is (-2,0).
		float	radian		= maxRadian / grade;

		float	intervalRadian	= ( INTERVAL ) ? radian / 2f : 0;

		for( int i = 0 ; i < grade ; i++ )
		{
			Vector3 pos = Vector2.zero;
			pos.x = ( Mathf.Cos( intervalRadian ) * weaponRadius ) * ( ( isLeftWeapon ) ? 1 : -1 );
			pos.y = Mathf.Sin( intervalRadian ) * weaponRadius;
			weaponLocalPosition[ i ] = pos;

			intervalRadian += radian;
		}// for( int i = 0 ; i < grade ; i++ )
	}// function getWeaponPosition
}
