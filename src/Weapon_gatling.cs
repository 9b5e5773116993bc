/*
 * Fires a fan of bullets every 0.2 seconds. settingAfterProc builds 2 + grade unit directions,
 * spaced 2 degrees apart around straight up, and then starts bulletFire. bulletFire starts a new
 * onceFire coroutine each cycle without waiting for the previous one to finish. onceFire makes one
 * bullet per direction and pauses three fixed updates after every simultaneouslyCount bullets when
 * bulletInterval is positive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Weapon_gatling : CharacterWeaponBase
{
	//弾道リスト
	private List<Vector3> bulletDirectionList;
	//弾道リストの回転角リスト
	private List<Quaternion> bulletDirectionAngleList;
	//拡散角度（２度）
	private float directionTheta = 2;
	
	protected override void settingAfterProc()
	{
		if(_weaponId == -1 && !usingTestMode) return;
		
		//弾道計算
		getBulletDirection(_baseInfo._grade);
        StartCoroutine("bulletFire");
	}
	
	//一定間隔で発射
	protected override IEnumerator bulletFire()
	{
        float curTime = 0.0f;
        while (true){
            // The cycle length is a fixed 0.2 seconds, not cycleInterval, and earlier volleys keep
            // running alongside new ones.
            StartCoroutine("onceFire", 0);
			curTime = 0.0f;
			while(curTime <= 0.2f){
				curTime += Time.deltaTime;
				yield return null;
			}
        }
	}
	
	private IEnumerator onceFire(int localIndex)
	{
		Vector3 targetDir = defaultDirection * _baseInfo.bulletSpeed;
		int simultaneouslyCount = _baseInfo.simultaneouslyCount;
		
		for(int i = 0 ; i < bulletDirectionList.Count ; i++){
			targetDir = bulletDirectionList[i] * _baseInfo.bulletSpeed;
			var refComponent = makeBullet(_transform.position);
			if(refComponent){
				if(StoreHouse.In.bulletHouse != null) refComponent.transform.parent = StoreHouse.In.bulletHouse.transform;
				refComponent.setBulletMoveInfo(bulletDirectionList[i] , _baseInfo.bulletSpeed);
				refComponent.bulletDamage = getDamage();
			}
			
			simultaneouslyCount--;
			if(simultaneouslyCount <= 0 && 0 < _baseInfo.bulletInterval){
				simultaneouslyCount = _baseInfo.simultaneouslyCount;
				// bulletInterval is only checked for sign here; the pause itself always lasts
				// three fixed updates.
				for(int j = 0 ; j < 3 ; j++){
                    yield return new WaitForFixedUpdate();
				}
			}
		}
	}
	
	//弾道決定
	private void getBulletDirection(int grade)
	{
		//ベクトル(0,1)
		Vector2 initVec = Vector2.up;
		
		//弾道リスト
		if(bulletDirectionList == null) bulletDirectionList = new List<Vector3>();
		bulletDirectionList.Clear();
		
		if(bulletDirectionAngleList == null) bulletDirectionAngleList = new List<Quaternion>();
		bulletDirectionAngleList.Clear();
		
		// Grade 1 gives 3 directions and grade 3 gives 5.
		int n = 2 + grade;
		
		//弾道リストの初期化
		InitNwayBullets(initVec , directionTheta , n , bulletDirectionList);
		
		//向いてる角度の計算
		InitNwayAngle(bulletDirectionList , bulletDirectionAngleList);
	}
	
	/// <summary>
	///弾道リストの初期化
	/// </summary>
	///<param name="centerSpeedVector"> 中心弾の速度 中心弾を上方向とした扇状に発射
	///<param name="theta"> 弾道感覚（度数法）
	///<param name="n">弾道数
	///<param name="nWaySpeedVectorList"> N-Way弾道リスト
	public void InitNwayBullets(Vector2 centerSpeedVector , float theta , int n , List<Vector3> nWaySpeedVectorList)
	{
		//弧度法の角度調整用
		float r = Mathf.Deg2Rad * theta;
		
		//開始ベクトルの角度(rad)設定
		float angle;
		// C# integer division truncates toward zero, so n = 3 starts at -1·r and gives -2, 0 and
		// +2 degrees, while n = 4 starts at -1.5·r and gives -3, -1, +1 and +3 degrees.
		if((n % 2) != 0){
			//弾数が奇数
			angle = (-n / 2) * r;
		}else{
			//弾数が偶数
			angle = (-n / 2 + 0.5f) * r;
		}
		//弾道リストの初期化
		for(int i = 0 ; i < n ; i++){
			//cosの位置
			float cos = Mathf.Cos(angle);
			//sinの位置
			float sin = Mathf.Sin(angle);
			
			// A 2D rotation of centerSpeedVector by angle, counterclockwise for positive angles; z
			// stays 0.
			Vector3 nWaySpeedVector = Vector3.zero;
			//ノルム値
			nWaySpeedVector.x = (centerSpeedVector.x * cos) - (centerSpeedVector.y * sin);
			nWaySpeedVector.y = (centerSpeedVector.x * sin) + (centerSpeedVector.y * cos);
			//リストに追加
			nWaySpeedVectorList.Add(nWaySpeedVector);
			//角度オフセット分進める
			angle += r;
		}
	}
    
	//弾を撃った角度の初期化
	public void InitNwayAngle(List<Vector3> nWaySpeedVectorList , List<Quaternion> angleList)
	{
		//入っている弾道分だけ繰り返す
		for(int i = 0 ; i < nWaySpeedVectorList.Count ; i++){
			//元の回動（値なし）
			Quaternion angle;
			//初期化
			angle = new Quaternion();
			
			//角度（絶対値）
			var degree = Vector3.Angle(Vector3.up , nWaySpeedVectorList[i]);
			//プラスマイナスを調整
			if(nWaySpeedVectorList[i].x < 0){
				// Vector3.Angle is unsigned, so the sign comes from x: a direction leaning left
				// has been rotated counterclockwise and gets a positive z rotation.
				angle.eulerAngles = new Vector3(0 , 0 , degree);
			}else{
				angle.eulerAngles = new Vector3(0 , 0 , -degree);
			}
			//角度リストに追加
			angleList.Add(angle);
		}
	}
}
