/*
 * Fires timed volleys whose pattern depends on the power gauge. Start precomputes unit directions
 * and sprite ids, then Fire starts styleFire every cycleTime seconds while the gun is not
 * disabled. styleFire launches one or two pattern coroutines and does not wait for them, so they
 * run alongside each other and alongside later cycles. power1_Fire and power2_Fire emit mirrored
 * pairs of main bullets that first move out to an offset and then fly off along a slightly rotated
 * direction. power3_Fire adds mirrored pairs of sub bullets fired straight along fixed angles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MarionetteGun : CharacterGunBase {

	public float cycleTime;
	public float bulletIntervalTime;
	public int cyclePerBulletCount;
	public float _speed;

	private int bulletDirCount = 1;

	public List<Vector3> bulletFirePosList;

	private Vector3 beforeBulletDir;
	List<Vector3> AfterBulletDirList;
	List<Vector3> nWayBulletDirList;
	List<Quaternion> nWayBulletDirAngleList;

	int mainBulletSpriteId;
	int subBulletSpriteId;

	void Start () {
		powerProc();

		mainBulletSpriteId = getSubSpriteId(ManagedAssetNames.MarionetteMainBullet);
		subBulletSpriteId = getSubSpriteId(ManagedAssetNames.MarionetteSubBullet);

		// Outward offset direction for main bullets; the pattern coroutines scale it by 10 to 40
		// and mirror its x for the second bullet of each pair.
		beforeBulletDir = (Vector3)rotateBullets(-45f).normalized;
		if(AfterBulletDirList == null){
			AfterBulletDirList = new List<Vector3>();
		}
		AfterBulletDirList.Clear();
		// Flight directions from rotateBullets(2), (4), (6) and (8); step i of a pattern reads
		// entry i, so four entries are required.
		for(int i = 1; i < 5; i++){
			AfterBulletDirList.Add((Vector3)rotateBullets(i * 2).normalized);
		}
		if(nWayBulletDirList == null){
			nWayBulletDirList = new List<Vector3>();
		}
		nWayBulletDirList.Clear();
		// Sub-bullet directions from rotateBullets(5), (10) and (15), read by power3_Fire at
		// indices 0 to 2.
		for(int i = 1; i < 4; i++){
			nWayBulletDirList.Add((Vector3)rotateBullets(i * 5).normalized);
		}

		if(nWayBulletDirAngleList == null){
			nWayBulletDirAngleList = new List<Quaternion>();
		}
		nWayBulletDirAngleList.Clear();
		// Vector3.Angle is unsigned, so the sign comes from x: negative x rotates by +angle about
		// z, otherwise by -angle.
		for(int i = 0; i < nWayBulletDirList.Count; i++){
			Quaternion q = new Quaternion();
			float angle = Vector3.Angle(Vector3.up,nWayBulletDirList[i]);
			if(nWayBulletDirList[i].x < 0){
				q.eulerAngles  = new Vector3(0,0,angle);
			}else{
				q.eulerAngles  = new Vector3(0,0,-angle);
			}
			nWayBulletDirAngleList.Add(q);
		}

		// An empty inspector list is replaced by two positions one unit left and right.
		if(bulletFirePosList == null || bulletFirePosList.Count == 0){
			bulletFirePosList = new List<Vector3>();
			bulletFirePosList.Add(new Vector3(-1f,0,0));
			bulletFirePosList.Add(new Vector3(1f,0,0));
		}


		StartCoroutine("Fire");
	}

	IEnumerator Fire() {
		yield return null;

		float curTime = 0;

		while(true){

			while(isDisableState){
				yield return new WaitForFixedUpdate();
			}

			StartCoroutine("styleFire");

			curTime = 0;
			// Timed from the start of styleFire, not its end, so a pattern longer than cycleTime
			// overlaps the next; with cycleTime 0 the loop still waits one frame.
			while(curTime <= cycleTime){
				curTime += Time.deltaTime;
				yield return null;
			}
		}

	}
	IEnumerator styleFire(){

		// Values outside 0 to 3 fire nothing; levels 2 and 3 share patterns and differ only in
		// what powerProc sets.
		switch(powerGage){
		case 0:
			StartCoroutine("power1_Fire");
			break;
		case 1:
			StartCoroutine("power2_Fire");
			break;
		case 2:
		case 3:
			StartCoroutine("power2_Fire");
			StartCoroutine("power3_Fire");
			break;
		}

		yield return null;
	}

	IEnumerator power1_Fire() {
		WeaponBullet bulletInstance = null;
		Vector3 beforeMovePos = Vector3.zero;
		Vector2 afterDir = Vector2.zero;
		float curTime = 0;

		for(int i = 0; i < 4; i++){
			// Created at speed 0; beforeAndAfterMove carries it out to beforeMovePos over 0.2,
			// then sends it along afterDir at _speed. At i = 2 the offset is beforeBulletDir * 30.
			bulletInstance  = makeBullet(_transform.position,defaultDirection,0);
			bulletInstance.GetComponent<tk2dSprite>().SetSprite(mainBulletSpriteId);
			beforeMovePos = beforeBulletDir * (1 + i) * 10;
			bulletInstance.beforeAndAfterMove(beforeMovePos, 0.2f, (Vector2)AfterBulletDirList[i], _speed);
			curTime = 0;
			while (curTime <= 0.05f) {
				curTime += Time.deltaTime;
				yield return null;
			}

			bulletInstance  = makeBullet(_transform.position,defaultDirection,0);
			bulletInstance.GetComponent<tk2dSprite>().SetSprite(mainBulletSpriteId);
			beforeMovePos = beforeBulletDir * (1 + i) * 10;
			// Negating x of both the offset and the flight direction mirrors the pair across the
			// vertical axis.
			beforeMovePos.x *= -1;
			afterDir = (Vector2)AfterBulletDirList[i];
			afterDir.x *= -1;
			bulletInstance.beforeAndAfterMove(beforeMovePos, 0.2f, afterDir, _speed);
			curTime = 0;
			while (curTime <= 0.05f) {
				curTime += Time.deltaTime;
				yield return null;
			}
		}
	}

	IEnumerator power2_Fire() {
		WeaponBullet bulletInstance = null;
		Vector3 beforeMovePos = Vector3.zero;
		Vector2 afterDir = Vector2.zero;
		float curTime = 0;
		for(int i = 0; i < 4; i++){
			bulletInstance  = makeBullet(_transform.position,defaultDirection,0);
			bulletInstance.GetComponent<tk2dSprite>().SetSprite(mainBulletSpriteId);
			beforeMovePos = beforeBulletDir * (1 + i) * 10;
			bulletInstance.beforeAndAfterMove(beforeMovePos, 0.2f, (Vector2)AfterBulletDirList[i], _speed);
			curTime = 0;
			while (curTime <= 0.05f) {
				curTime += Time.deltaTime;
				yield return null;
			}
			
			bulletInstance  = makeBullet(_transform.position,defaultDirection,0);
			bulletInstance.GetComponent<tk2dSprite>().SetSprite(mainBulletSpriteId);
			beforeMovePos = beforeBulletDir * (1 + i) * 10;
			beforeMovePos.x *= -1;
			afterDir = (Vector2)AfterBulletDirList[i];
			afterDir.x *= -1;
			bulletInstance.beforeAndAfterMove(beforeMovePos, 0.2f, afterDir, _speed);
			
			// From step 2 on, an extra pair replays step i-2, giving twelve bullets; its first
			// bullet appears in the same frame as the preceding one.
			if(i >= 2){
				bulletInstance  = makeBullet(_transform.position,defaultDirection,0);
				bulletInstance.GetComponent<tk2dSprite>().SetSprite(mainBulletSpriteId);
				beforeMovePos = beforeBulletDir * (1 + (i-2)) * 10;
				bulletInstance.beforeAndAfterMove(beforeMovePos, 0.2f, (Vector2)AfterBulletDirList[i-2], _speed);
				curTime = 0;
				while (curTime <= 0.05f) {
					curTime += Time.deltaTime;
					yield return null;
				}
				
				bulletInstance  = makeBullet(_transform.position,defaultDirection,0);
				bulletInstance.GetComponent<tk2dSprite>().SetSprite(mainBulletSpriteId);
				beforeMovePos = beforeBulletDir * (1 + (i-2)) * 10;
				beforeMovePos.x *= -1;
				afterDir = (Vector2)AfterBulletDirList[i-2];
				afterDir.x *= -1;
				bulletInstance.beforeAndAfterMove(beforeMovePos, 0.2f, afterDir, _speed);
			}
			curTime = 0;
			while (curTime <= 0.05f) {
				curTime += Time.deltaTime;
				yield return null;
			}
		}		
	}
	enum styleMark{
		Left,Right
	}
	IEnumerator power3_Fire() {
		WeaponBullet bulletInstance = null;
		Vector2 curDir = Vector2.zero;
		Quaternion rot = Quaternion.identity;
		float curTime = 0;
		for(int i = 0; i < 3; i++){
			curDir = (Vector2)nWayBulletDirList[i];
			rot = nWayBulletDirAngleList[i];
			bulletInstance  = makeBullet(_transform.position,curDir,_speed);
			bulletInstance.transform.localRotation = rot;
			bulletInstance.GetComponent<tk2dSprite>().SetSprite(subBulletSpriteId);


			curDir.x *= -1;
			bulletInstance  = makeBullet(_transform.position,curDir,_speed);

			bulletInstance.GetComponent<tk2dSprite>().SetSprite(subBulletSpriteId);

			// For a rotation about z only, negating the quaternion's z component reverses the
			// angle, matching the mirrored direction.
			rot.z *= -1;
			bulletInstance.transform.localRotation = rot;

			curTime = 0;
			while (curTime <= 0.1f) {
				curTime += Time.deltaTime;
				yield return null;
			}
		}
	}
	/// <summary>
	/// Fires _dirCount bullets from the gun's position plus pos, one per bulletIntervalTime; the
	/// order value counts down to 1.
	/// </summary>
	IEnumerator BulletDir(Vector3 _dir, int _dirCount, Vector3 pos) {
		float curTime = 0;
		for(int i = 0; i < _dirCount; i++){
			WeaponBullet bulletInstance = makeBullet(_transform.position + pos,_dir,_speed);
			bulletInstance.setOrderInLayer(_dirCount - i);
			curTime = 0;
			while (curTime <= bulletIntervalTime) {
				curTime += Time.deltaTime;
				yield return null;
			}
		}
	}

	protected override void gainPowerProc(){
		powerProc ();
	}

	protected override void lossPowerProc(){
		powerProc ();
	}

	/// <summary>
	/// Level 3 adds 10 percent, so an _originDamage of 10 becomes 11; levels 0 and 1 leave damage
	/// and size unchanged.
	/// </summary>
	void powerProc() {
		switch (powerGage) {
		case 0:
			break;
		case 1:
			break;
		case 2:
			_damage = _originDamage;
			_bulletSize = 1;
			break;
		case 3:
			_damage = _originDamage + _originDamage * 0.1f;

			_bulletSize = 1.5f;
			break;
		}
	}
}
