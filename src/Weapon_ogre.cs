/*
 * Sprays poison bullets in fans and attaches damage-over-time settings chosen by weapon grade.
 * settingAfterProc loads the poison effect, picks the dotData row for _baseInfo._grade and starts
 * bulletFire, which starts an onceFire coroutine each cycleInterval. onceFire fires
 * cycleBulletCount bullets in groups of simultaneouslyCount. Each group is spread 5 degrees apart
 * around defaultDirection, with a pause of bulletInterval between groups.
 */
using UnityEngine;
using System.Collections;

public class Weapon_ogre : CharacterWeaponBase
{
	//噴射角度（左右２．５度）
	private float angle = 5.0f;
	//DOTデータ
	private dotParam[] dotData = new dotParam[]{
		new dotParam(50 , 0.2f , 1),
		new dotParam(50 , 0.2f , 1),
		new dotParam(50 , 0.2f , 2),
		new dotParam(50 , 0.2f , 2),
		new dotParam(50 , 0.1f , 3)
	};
	//毒エフェクトオブジェクト
	private GameObject _effectPrefab;
	
	private dotParam applyDotParam;
	
	protected override void settingAfterProc()
	{
		if(_weaponId == -1 && !usingTestMode) return;
		
		_effectPrefab = ManagedAssetManager.getAsset("poison_dot") as GameObject;
		
		// _grade has to be 1 to 5 to index the table; grade 5 maps to damage 50, interval 0.1,
		// maintain 3.
		applyDotParam = dotData[_baseInfo._grade - 1];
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
		float curTime = 0.0f;
		Vector2[] nWayDir = new Vector2[_baseInfo.simultaneouslyCount];
		int simultaneouslyCount = 0;
		
		for(int i = 0 ; i < _baseInfo.cycleBulletCount ; i++){
			//計算
			if(simultaneouslyCount == 0){
				InitNwayBullets(defaultDirection , angle , _baseInfo.simultaneouslyCount , nWayDir);
			}
			
			//子供に追加していく
			var refComponent = makeBullet(_transform.position);
			if(StoreHouse.In.bulletHouse != null) refComponent.transform.parent = StoreHouse.In.bulletHouse.transform;
			
			if(refComponent){
				refComponent.setBulletMoveInfo(nWayDir[simultaneouslyCount] , _baseInfo.bulletSpeed);
				refComponent.bulletDamage = getDamage();
				OgreAction actionComponent = refComponent.GetComponent<OgreAction>();
				// Arguments are passed as interval, maintain, damage, which differs from the
				// struct constructor's order.
				actionComponent.setActionInfo(_effectPrefab , applyDotParam.interval , applyDotParam.maintain , applyDotParam.damage);
			}
			
			simultaneouslyCount++;
			if(_baseInfo.simultaneouslyCount <= simultaneouslyCount){
				simultaneouslyCount = 0;
				curTime = 0.0f;
				// Testing bulletInterval first lets a zero interval skip the wait, so every group
				// leaves in the same frame.
				while(0 < _baseInfo.bulletInterval && curTime <= _baseInfo.bulletInterval){
					curTime += Time.deltaTime;
					yield return null;
				}
			}
		}
	}
	
	//DOT系データ構造体
	private struct dotParam
	{
		public float damage;
		public float interval;
		public float maintain;
		/// <summary>
		/// Each dotData row therefore reads as (damage, interval, maintain).
		/// </summary>
		public dotParam(float damage , float interval , float maintain)
		{
			this.damage = damage;
			this.interval = interval;
			this.maintain = maintain;
		}
	}
}
