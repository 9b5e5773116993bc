/*
 * Fires streams of bullets along precomputed 3-way or 4-way directions, in patterns chosen by the
 * power gauge. Start builds the direction arrays, sets the per-stream bullet count through
 * powerProc and launches Fire. Fire starts styleFire every cycleTime seconds while the gun is not
 * disabled. styleFire starts one BulletDir coroutine per direction, sometimes staggered by 0.1
 * seconds, and each BulletDir fires its bullets one by one. At levels 1 to 3 the styleNum counter
 * steps through a fixed set of patterns on successive volleys.
 */
using UnityEngine;
using System.Collections;

public class NinJaGun : CharacterGunBase {
	public float cycleTime;
	public float bulletIntervalTime;
	public int cyclePerBulletCount;
	public float _speed;
	
	public float bulletIntervalAngle;
	private Vector2[] getNwayDir1;
	private Vector2[] getNwayDir2;
	private int styleNum = 0;
	
	/// <summary>
	/// Bullets per stream, set by powerProc; it stays 0 if powerGage is outside 0 to 3 at Start,
	/// and then streams fire nothing.
	/// </summary>
	private int bulletDirCount;
	private int nWayDirectionCount = 1;
	void Start () {
		initDirection();
		powerProc();

		StartCoroutine("Fire");
	}

	/// <summary>
	/// Directions are built once from defaultDirection and bulletIntervalAngle, so later changes to
	/// either are not picked up; arrays already allocated are refilled in place.
	/// </summary>
	void initDirection(){
		if(getNwayDir1 == null){
			getNwayDir1 = new Vector2[3];
		}
		InitNwayBullets((Vector2)defaultDirection,bulletIntervalAngle,3,getNwayDir1);
		if(getNwayDir2 == null){
			getNwayDir2 = new Vector2[4];
		}
		InitNwayBullets((Vector2)defaultDirection,bulletIntervalAngle,4,getNwayDir2);
	}
	IEnumerator Fire() {
		yield return null;

		float curTime = 0;

		while(true){
			
			// No new volley starts while disabled; streams already running keep firing.
			while(isDisableState){
				yield return new WaitForFixedUpdate();
			}

			StartCoroutine("styleFire");

			curTime = 0;
			// Timed from when styleFire starts, so streams of one volley can still be firing when
			// the next volley begins.
			while(curTime <= cycleTime){
				curTime += Time.deltaTime;
				yield return null;
			}
		}

	}
	IEnumerator styleFire(){
		float curTime = 0;
		// powerGage is read once per volley, and each stream copies bulletDirCount when it starts,
		// so a power change affects only later streams.
		switch(powerGage){
		case 0:
			// Level 0 is a single stream of 8 bullets along index 1 of the 3-way array.
			StartCoroutine(BulletDir(getNwayDir1[1],bulletDirCount));
			break;
		case 1:
			// styleNum is shared by all levels and is checked before the post-increment, so level
			// 1 yields 0, 1, 2, 0 and levels 2 and 3 yield 0 to 5. After a level change it
			// continues from its current value: a 4 left by level 2 resets to 0 at level 1, while
			// a 2 left by level 1 picks case 2 at level 2.
			if(styleNum > 2){
				styleNum = 0;
			}

			switch(styleNum++){
			case 0:	
				// Level 1 uses indices 1 and 2 of the 4-way array in three orders, so each volley
				// fires 2 × 6 = 12 bullets.
				StartCoroutine(BulletDir(getNwayDir2[1],bulletDirCount));

				curTime = 0;
				// Waits at least 0.1 seconds, counted in whole frames, before the next stream
				// starts.
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir2[2],bulletDirCount));
				break;
			case 1:
				StartCoroutine(BulletDir(getNwayDir2[1],bulletDirCount));
				StartCoroutine(BulletDir(getNwayDir2[2],bulletDirCount));
				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}
				break;
			case 2:
				StartCoroutine(BulletDir(getNwayDir2[2],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir2[1],bulletDirCount));
				break;
			}
			break;
		case 2:
			if(styleNum > 5){
				styleNum = 0;
			}
			switch(styleNum++){
			// Each level-2 case starts one stream on each of the three directions, differing only
			// in order and spacing, so each volley fires 3 × 6 = 18 bullets.
			case 0:	
				StartCoroutine(BulletDir(getNwayDir1[1],bulletDirCount));
				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}
				StartCoroutine(BulletDir(getNwayDir1[0],bulletDirCount));

				StartCoroutine(BulletDir(getNwayDir1[2],bulletDirCount));

				break;
			case 1:
				StartCoroutine(BulletDir(getNwayDir1[0],bulletDirCount));
				StartCoroutine(BulletDir(getNwayDir1[2],bulletDirCount));
				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}
				StartCoroutine(BulletDir(getNwayDir1[1],bulletDirCount));

				break;
			case 2:
				StartCoroutine(BulletDir(getNwayDir1[1],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}
				StartCoroutine(BulletDir(getNwayDir1[0],bulletDirCount));
				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}
				StartCoroutine(BulletDir(getNwayDir1[2],bulletDirCount));
				break;
			case 3:
				StartCoroutine(BulletDir(getNwayDir1[0],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir1[1],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir1[2],bulletDirCount));
					
				break;
			case 4:
				StartCoroutine(BulletDir(getNwayDir1[1],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir1[2],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir1[0],bulletDirCount));
				break;
			case 5:
				StartCoroutine(BulletDir(getNwayDir1[2],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir1[1],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir1[0],bulletDirCount));
				break;
			}
			break;
		case 3:
			if(styleNum > 5){
				styleNum = 0;
			}

			switch(styleNum++){
			case 0:	

				// Each level-3 case starts one stream on each of the four directions, so each
				// volley fires 4 × 5 = 20 bullets; only the pairing and order of starts change.
				StartCoroutine(BulletDir(getNwayDir2[1],bulletDirCount));
				StartCoroutine(BulletDir(getNwayDir2[2],bulletDirCount));
				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir2[0],bulletDirCount));
				StartCoroutine(BulletDir(getNwayDir2[3],bulletDirCount));
				break;
			case 1:
				StartCoroutine(BulletDir(getNwayDir2[1],bulletDirCount));
				StartCoroutine(BulletDir(getNwayDir2[3],bulletDirCount));
				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}
				StartCoroutine(BulletDir(getNwayDir2[2],bulletDirCount));
				StartCoroutine(BulletDir(getNwayDir2[0],bulletDirCount));
				break;
			case 2:
				StartCoroutine(BulletDir(getNwayDir2[0],bulletDirCount));
				StartCoroutine(BulletDir(getNwayDir2[3],bulletDirCount));
				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}
				StartCoroutine(BulletDir(getNwayDir2[1],bulletDirCount));
				StartCoroutine(BulletDir(getNwayDir2[2],bulletDirCount));
				break;
			case 3:
				StartCoroutine(BulletDir(getNwayDir2[0],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir2[1],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir2[2],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir2[3],bulletDirCount));
				break;
			case 4:
				StartCoroutine(BulletDir(getNwayDir2[2],bulletDirCount));
				StartCoroutine(BulletDir(getNwayDir2[0],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir2[1],bulletDirCount));
				StartCoroutine(BulletDir(getNwayDir2[3],bulletDirCount));
				break;
			case 5:
				StartCoroutine(BulletDir(getNwayDir2[3],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir2[2],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir2[1],bulletDirCount));

				curTime = 0;
				while (curTime <= 0.1f) {
					curTime += Time.deltaTime;
					yield return null;
				}

				StartCoroutine(BulletDir(getNwayDir2[0],bulletDirCount));

				break;
			}
			break;
		}
	}
	/// <summary>
	/// Fires _dirCount bullets along _dir from the gun's position, each followed by a wait of at
	/// least bulletIntervalTime and at least one frame. The order value counts down from _dirCount
	/// to 1, so it stays positive.
	/// </summary>
	IEnumerator BulletDir(Vector3 _dir, int _dirCount) {
		float curTime = 0;
		for(int i = 0; i < _dirCount; i++){
			WeaponBullet bulletInstance = makeBullet(_transform.position,_dir,_speed);
			bulletInstance.setOrderInLayer(_dirCount - i);
			curTime = 0;
			while (curTime <= bulletIntervalTime) {
				curTime += Time.deltaTime;
				yield return null;
			}
		}
	}
	enum styleMark1{
		Left,Middle,Right,
	}
	enum styleMark2{
		LeftLeft, Left, Right, RightRight,
	}
	
	
	/// <summary>
	/// Both gaining and losing power recompute the stream count, damage and size for the new
	/// powerGage.
	/// </summary>
	protected override void gainPowerProc(){
		powerProc ();
	}
	
	protected override void lossPowerProc(){
		powerProc ();
	}
	
	/// <summary>
	/// Sets the stream count so that each volley's streams add up to cyclePerBulletCount: 8/1 = 8,
	/// 12/2 = 6, 18/3 = 6 and 20/4 = 5, each division exact. Any inspector value of
	/// cyclePerBulletCount is replaced here whenever powerGage is 0 to 3.
	/// </summary>
	void powerProc( ) {
		switch (powerGage) {
		case 0:
			nWayDirectionCount = 1;
			cyclePerBulletCount = 8;
			bulletDirCount = cyclePerBulletCount / nWayDirectionCount;
			break;
		case 1:
			nWayDirectionCount = 2;
			cyclePerBulletCount = 12;
			bulletDirCount = cyclePerBulletCount / nWayDirectionCount;
			break;
		case 2:
			nWayDirectionCount = 3;
			cyclePerBulletCount = 18;
			bulletDirCount = cyclePerBulletCount / nWayDirectionCount;
			_damage = _originDamage;
			_bulletSize = 1;
			break;
		case 3:
			nWayDirectionCount = 4;
			cyclePerBulletCount = 20;
			bulletDirCount = cyclePerBulletCount / nWayDirectionCount;
			// Level 3 raises damage by 10 percent of _originDamage, so 10 becomes 11, and bullet
			// size to 1.5. Levels 0 and 1 leave damage and size unchanged.
			_damage = _originDamage + _originDamage * 0.1f;
			_bulletSize = 1.5f;
			break;
		}
	}
}
