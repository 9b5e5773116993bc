/*
 * Each cycleInterval, creates an empty putShotGroup object at the weapon and parents it under the
 * bullet house when one exists. The object gets a PutShotAction that receives the bullet, the
 * weapon's base info, the current damage and the default burst kind.
 */
using UnityEngine;
using System.Collections;

public class Weapon_putShot : CharacterWeaponBase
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
			onceFire();
			curTime = 0.0f;
			while(curTime <= _baseInfo.cycleInterval){
				curTime += Time.deltaTime;
				yield return null;
			}
		}
	}
	
	private void onceFire()
	{
		// A new GameObject is created on every cycle.
		GameObject aliveHost = new GameObject("putShotGroup");
		Transform _localTransform = aliveHost.transform;
		_localTransform.position = _transform.position;
		if(StoreHouse.In.bulletHouse != null) _localTransform.parent = StoreHouse.In.bulletHouse.transform;
		
		PutShotAction putShotAction = aliveHost.AddComponent<PutShotAction>();
		putShotAction.bulletSpeed = _baseInfo.bulletSpeed;
		putShotAction.setActionInfo(weaponBullet , _baseInfo , getDamage() , characterBulletBurstKinds.Default);
	}
}
