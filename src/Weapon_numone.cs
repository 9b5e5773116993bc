/*
 * Fires straight bursts from two side-by-side muzzles. bulletFire starts an onceFire coroutine
 * each cycleInterval. onceFire spawns cycleBulletCount bullets along defaultDirection, alternating
 * x offsets of -0.5 and +0.5. After every simultaneouslyCount bullets it waits bulletInterval
 * seconds when that value is positive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Weapon_numone : CharacterWeaponBase
{	
	private Vector3[] posList = new Vector3[]{new Vector3(-0.5f , 0 , 0) , new Vector3(0.5f , 0 , 0)};
	
	protected override void settingAfterProc()
	{
		if(_weaponId == -1 && !usingTestMode) return;
		
		StartCoroutine("bulletFire");
	}
	
	//一定間隔で発射
	protected override IEnumerator bulletFire()
	{
		float curTime = 0.0f;
		while(true){
			StartCoroutine("onceFire");
			curTime = 0.0f;
			while(curTime <= _baseInfo.cycleInterval){
				curTime += Time.deltaTime;
				yield return null;
			}
		}
	}
	
	private IEnumerator onceFire()
	{
		//発射方向
		Vector3 targetDir = defaultDirection * _baseInfo.bulletSpeed;
		//発射位置
		int bulletPosNum = 0;
		//インターバル
		float curTime = 0.0f;
		
		int simultaneouslyCount = _baseInfo.simultaneouslyCount;
		
		Vector3 bulletPos = Vector3.zero;
		
		for(int i = 0 ; i < _baseInfo.cycleBulletCount ; i++){
			
			bulletPos = Vector3.zero;
			if(posList != null && bulletPosNum < posList.Length){
				bulletPos = posList[bulletPosNum];
			}
			var refComponent = makeBullet(_transform.position + bulletPos);
			bulletPosNum++;
			// Wraps the muzzle index, so bullets 0, 1, 2 and 3 use -0.5, +0.5, -0.5 and +0.5.
			if(bulletPosNum == posList.Length) bulletPosNum = 0;
			
			if(StoreHouse.In.bulletHouse != null) refComponent.transform.parent = StoreHouse.In.bulletHouse.transform;
			
			if(refComponent){
				refComponent.setBulletMoveInfo(defaultDirection , _baseInfo.bulletSpeed);
				refComponent.bulletDamage = getDamage();
				refComponent.burstEffectKind = characterBulletBurstKinds.Default;
			}
			
			simultaneouslyCount--;
			// With simultaneouslyCount 2 and bulletInterval 0.1, bullets leave in pairs 0.1
			// seconds apart; a zero interval fires the whole burst in one frame.
			if(simultaneouslyCount <= 0 && 0 < _baseInfo.bulletInterval){
				simultaneouslyCount = _baseInfo.simultaneouslyCount;
				curTime = 0.0f;
				while(curTime <= _baseInfo.bulletInterval){
					curTime += Time.deltaTime;
					yield return null;
				}
			}
		}
	}
}
