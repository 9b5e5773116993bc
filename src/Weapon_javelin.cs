/*
 * Each cycleInterval, starts a burst coroutine that throws cycleBulletCount piercing bullets one
 * at a time, waiting bulletInterval between them. A burst longer than the cycle overlaps the next
 * one.
 */
using UnityEngine;
using System.Collections;

public class Weapon_javelin : CharacterWeaponBase
{
	protected override void settingAfterProc()
	{
		if(_weaponId == -1 && !usingTestMode) return;
		
		StartCoroutine("bulletFire");
	}
	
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
		for(int j = 0 ; j < _baseInfo.cycleBulletCount ; j++){
			// The weapon's world position minus its local offset; for an unrotated, unscaled
			// parent this is the parent's position.
			var refComponent = makeBullet(_transform.position - _transform.localPosition);
			if(refComponent){
				//親
				if(StoreHouse.In.bulletHouse != null) refComponent.transform.parent = StoreHouse.In.bulletHouse.transform;
				refComponent.bulletDamage = getDamage();
				refComponent.setPierceData(_baseInfo.pierceCount , _baseInfo.pierceReduceDamageRate);
				
				var radiusBulletComponent = refComponent.GetComponent<RadiusAction>();
				if(radiusBulletComponent){
					radiusBulletComponent.bulletSpeed = _baseInfo.bulletSpeed;
					radiusBulletComponent.setMaster(_transform);
					// A weapon on the parent's left side (negative local x) passes -45, and one on
					// the right side passes +45.
					if(_transform.localPosition.x < 0){
						radiusBulletComponent.setActionInfo(5.0f , -45.0f , ownerTag);
					}else{
						radiusBulletComponent.setActionInfo(5.0f , 45.0f , ownerTag);
					}
				}
			}
			
			float curTime = 0.0f;
			while(curTime <= _baseInfo.bulletInterval){
				curTime += Time.deltaTime;
				yield return null;
			}
		}
	}
}
