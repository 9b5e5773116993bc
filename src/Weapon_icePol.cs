/*
 * Each cycleInterval, spawns one ice pole bullet at the weapon. Its IcePolAction receives the
 * explosion prefab loaded from Resources, a count, the bullet's damage and a flag that is true
 * from equipment grade 4 upward.
 */
using UnityEngine;
using System.Collections;

public class Weapon_icePol : CharacterWeaponBase
{
	//氷ポールの爆発エフェクト
	private GameObject _explosionPrefab;
	
	protected override void settingAfterProc()
	{
		if(_weaponId == -1 && !usingTestMode) return;
		
		_explosionPrefab = Resources.Load("Prefabs/weaponBullet/specialAction/iceExplosion") as GameObject;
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
		var bullet = makeBullet(_transform.position);
		bullet.transform.position = _transform.position;
		bullet.bulletDamage = getDamage();
		bullet.actionHasDestory = true;
		if(StoreHouse.In.bulletHouse != null) bullet.transform.parent = StoreHouse.In.bulletHouse.transform;
		
		var ice = bullet.GetComponent<IcePolAction>();
		int bulletNum = 2;
		// The count is 2, or 3 from equipment grade 5 upward.
		if(5 <= equipedWeapon.equipmentGrade) bulletNum += 1;
		ice.setActionInfo(_explosionPrefab , bulletNum , bullet.bulletDamage , null , (4 <= equipedWeapon.equipmentGrade) ? true : false);
		ice.bulletSpeed = _baseInfo.bulletSpeed;
	}
}
