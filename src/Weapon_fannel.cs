/*
 * Sends fannel units toward the nearest enemies on a repeating cycle. settingAfterProc loads the
 * fannel asset and starts bulletFire. Each cycle polls raycastHitNpcAll every fixed update until a
 * target qualifies, then sortieFannel spawns cycleBulletCount fannels and the loop waits
 * cycleInterval. Targets come from a circle cast and are filtered, sorted by distance and trimmed.
 * Fannels beyond the number of targets are spread sideways from the last target's position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Weapon_fannel : CharacterWeaponBase
{
	//レイで衝突したオブジェクト情報を入れる
	private RaycastHit2D[] hits;
	//敵オブジェクトのリスト
	private List<hitNpc> hitedList;
	//比較オブジェクト
	private DistanceComparerOfHitNpc distanceSort;
	//fannel
	private fannelAction fannelPrefab;
	
	protected override void settingAfterProc()
	{
		// A weapon id of -1 outside test mode never loads the asset or starts firing.
		if(_weaponId == -1 && !usingTestMode) return;
	
		fannelPrefab = ManagedAssetManager.getAsset("fannel" , typeof(fannelAction)) as fannelAction;
		StartCoroutine("bulletFire");
	}

	protected override IEnumerator bulletFire()
	{
		float curTime = 0.0f;
		while(true){
			while(!onceFire()){ yield return new WaitForFixedUpdate(); };
			curTime = 0.0f;
			while(curTime <= _baseInfo.cycleInterval){
				curTime += Time.deltaTime;
				yield return null;
			}
		}
	}

	private bool onceFire()
	{
		if(raycastHitNpcAll() == false) return false;
		
        sortieFannel();
		return true;
	}
	
	//敵オブジェクトニアルものをとってくる
	private bool raycastHitNpcAll()
	{
		if(hitedList == null) hitedList = new List<hitNpc>();
		hitedList.Clear();
		
		//コライダータイプがCircleCastにした方がきもち軽かった
		hits = Physics2D.CircleCastAll(_transform.position , 30 , Vector2.up , 10 , layerMask);
		foreach(var item in hits){
			if(hitCheck(item) == false) continue;
			
			hitedList.Add(new hitNpc(item.transform , Vector2.Distance(item.transform.position , _transform.position)));
		}

		//対象がいないならfalse
		if(hitedList.Count == 0) return false;
		
		if(distanceSort == null) distanceSort = new DistanceComparerOfHitNpc();
		//距離が近い順に並び変え
		if(1 < hitedList.Count) hitedList.Sort(distanceSort);
		
		//発射数より後ろは消しちゃう
		if(_baseInfo.cycleBulletCount < hitedList.Count) hitedList.RemoveRange(_baseInfo.cycleBulletCount , hitedList.Count - _baseInfo.cycleBulletCount);
		
		return true;
	}
	
	//ファンネルを発射
	private void sortieFannel()
	{
		//直前に飛んだ場所
		Vector3 beforeEnemyPos = Vector3.zero;
		//オフセットベースチェック
		float offSetXBase = 2.0f;
		//オフセット
		float offSetX = offSetXBase;
		//オフセットカウント
		int offSetCount = 1;
		
		//弾をばら撒く
		for(int i = 0 ; i < _baseInfo.cycleBulletCount ; i++){
			Vector3 newPos = Vector3.zero;
			
			if(i < hitedList.Count){
				var target = hitedList[i];
				newPos = target.transform.position;
				beforeEnemyPos = newPos;
			}else{
				// offSetX and offSetCount carry over between extra fannels, so each one takes the
				// next offset from the last target: +2, -2, -4, +4, +6, -6 and so on. Positions
				// outside the game view are skipped, and after 100 tries the last computed
				// position is used anyway.
				do{
					newPos = beforeEnemyPos;
					//プラスマイナスをきりかえる
					if(offSetCount % 2 == 0) offSetX *= -1;
					
					//新しい位置
					newPos.x += offSetX * ((offSetCount + 1) / 2);
					//オフセットを進める
					offSetCount++;
				}while(CartonUnityHelper.OutOfGameView(newPos) && offSetCount < 100); //オフセットが１００ならもうだめね。
			}
			
			//新しいやつをポップ
			var fannel = fannelPrefab.Spawn(_transform.position , Quaternion.identity);
			
			if(StoreHouse.In.bulletHouse != null){
				fannel.transform.parent = StoreHouse.In.bulletHouse.transform;
			}
			// The fannel starts at the weapon and is handed newPos together with speed, bullet,
			// damage, grade and bullet interval.
			fannel.setActionInfo(newPos , _baseInfo.bulletSpeed , weaponBullet , getDamage() , _baseInfo._grade , _baseInfo.bulletInterval);
			
		}
	}
	
	private bool hitCheck(RaycastHit2D _hit)
	{
		// A RaycastHit2D converts to false when it holds no hit.
		if(!_hit) return false;
		
		//Y位置が４未満なら対象外
		if(_hit.transform.position.y < 4) return false;
		
		return true;
	}
}
