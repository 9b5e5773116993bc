/*
 * Each cycleInterval, launches cycleBulletCount yamato units and fires a piercing bullet wherever
 * each unit finishes moving. sortie spawns the units from the yamatoPrefab asset, records their
 * transforms, ties each one to this weapon and registers moveCompleteAction as its callback. When
 * a unit reports a position, onceFire makes a bullet there with 99 pierces and starts its sprite
 * animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Weapon_yamato : CharacterWeaponBase
{
	//大和オブジェクト
	private yamatoAction yamatoPrefab;
	//大和リスト
	private List<Transform> yamatoList;
	
	protected override void settingAfterProc()
	{
		if(_weaponId == -1 && !usingTestMode) return;
		
		yamatoPrefab = ManagedAssetManager.getAsset("yamato" , typeof(yamatoAction)) as yamatoAction;
		StartCoroutine("bulletFire");
	}

	protected override IEnumerator bulletFire()
	{
		float curTime = 0.0f;
		while(true){
			sortie();
			
			curTime = 0.0f;
			while(curTime <= _baseInfo.cycleInterval){
				curTime += Time.deltaTime;
				yield return null;
			}
		}
	}
	
	//大和を発射
	private void sortie()
	{
		if(yamatoList == null) yamatoList = new List<Transform>();
		// The list is cleared on each sortie, so it only holds the current wave's transforms.
		yamatoList.Clear();
		
		//生成する数
		int cycleBulletCount = _baseInfo.cycleBulletCount;
		for(int j = 0 ; j < cycleBulletCount ; j++){
			yamatoAction weaponAction = yamatoPrefab.Spawn(_transform.position , Quaternion.identity);
			if(weaponAction != null){
				//親に着ける
				if(StoreHouse.In.bulletHouse != null) weaponAction.transform.parent = StoreHouse.In.bulletHouse.transform;
				
				//リストに突っ込んでく
				yamatoList.Add(weaponAction.transform);
				
				weaponAction.setMaster(_transform);
				weaponAction.setActionInfo();
				// Each unit reports its final position through this callback, which can arrive
				// after later cycles have started.
				weaponAction.moveCompleteAction = new System.Action<Vector3>(moveCompleteAction);
			}
		}
	}
	
	//移動完了時の処理
	private void moveCompleteAction(Vector3 position)
	{
		onceFire(position);
	}
	
	private void onceFire(Vector3 position)
	{
		var refComponent = makeBullet(position);
		if(refComponent){
			if(StoreHouse.In.bulletHouse != null) refComponent.transform.parent = StoreHouse.In.bulletHouse.transform;
			refComponent.bulletDamage = getDamage();
			refComponent.actionHasDestory = true;
			refComponent.doNotDestoryRemover = true;
			refComponent.isExplosionColliderPosition = true;
			// Allows 99 pierces, with damage scaled by pierceReduceDamageRate.
			refComponent.setPierceData(99 , _baseInfo.pierceReduceDamageRate);
			SpriteAniSupport spriteAni = refComponent.GetComponent<SpriteAniSupport>();
			if(spriteAni){
				spriteAni.DefaultPlay();
			}
		}
	}
}
