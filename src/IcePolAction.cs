/*
 * Drives an ice bullet that flies straight up until it touches an NPC, then stops and sets off a
 * staggered pattern of explosions. Proc_Explosion spawns a centre object, then for each ring from
 * 1 to _count spawns one explosion on each side horizontally, plus two vertically when isCross is
 * set. Each ring is 3 units farther out and 0.1 seconds later than the last. Every ring explosion
 * is set up as a single-hit Explosion special action, and the bullet closes after the last ring.
 */
using UnityEngine;
using System.Collections;

public class IcePolAction : WeaponAction
{
	private bool isExploded = false;

	public GameObject _explosionPrefab;
	private SpriteAniSupport _effectPrefab;
	
	// 피해
	private float _damage;
	// 터질 폭발 횟수
	private int _count = 2;
	// 터질 간격 위치 값
	private float explosionIntervalPosition = 3.0f;
	// 터질 간격 시간 값
	private float explosionIntervalTime = 0.1f;
	
	// 사방으로 터지느냐
	private bool isCross;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		_bullet.actionTrigger = this.ActionTrigger;
		// The collider is re-enabled because ActionTrigger turns it off on first contact.
		collider2D.enabled = true;
	}

	void Update()
	{
		if( isExploded == true ) return;
			
		_transform.position += Vector3.up * bulletSpeed * Time.deltaTime; 
	}
	 
	public void setActionInfo( GameObject explosionPrefab , int explosionCount , float damage , SpriteAniSupport effectPrefab , bool isCross )
	{
		_explosionPrefab = explosionPrefab;
		_count = explosionCount;
		_damage = damage;
		_effectPrefab = effectPrefab;
		this.isCross = isCross;
	}

	private void ActionTrigger( Collider2D col )
	{
		if( col == null || isExploded == true ) return;

		// Any contact disables the collider, even one that is not an NPC, so a non-NPC contact
		// leaves the bullet flying without exploding.
		collider2D.enabled = false;

		if( col.CompareTag( c_gameTag.Npc ) )
		{
			StartCoroutine( "Proc_Explosion" );
		}
	}
	
	private IEnumerator Proc_Explosion()
	{
		isExploded = true;

		Vector3 explosionPos = _transform.position;

		// The centre object only gets spawned and parented; it is not given an Order, damage or
		// count like the ring objects.
		GameObject centerObj = Instantiate( _explosionPrefab , explosionPos , Quaternion.identity ) as GameObject;
		if( StoreHouse.In.bulletHouse != null )
		{
			centerObj.transform.parent = StoreHouse.In.bulletHouse.transform;
		}
		
		yield return new WaitForSeconds( explosionIntervalTime );
		
		// 중앙점(4방향), 센터간격점(4방향 + 센터간격점3개 = 12)
		int countNum = 1;
		
		// With _count 2, the rings land at x ±3 and then ±6, plus y ±3 and ±6 when isCross is set:
		// 8 objects besides the centre.
		while( countNum <= _count )
		{
			float intervalPosX = explosionIntervalPosition * countNum;
			float intervalPosY = explosionIntervalPosition * countNum;
			
			for( int i = 0 ; i < 2 ; i++ )
			{
				// The sign flips before each use, so each ring places -X first and then +X.
				intervalPosX *= -1;
			
				Vector3 curPos = explosionPos;
				curPos.x += intervalPosX;

				makeIcePol( curPos );
			}
			
			if( isCross )
			{
				for( int i = 0 ; i < 2 ; i++ )
				{
					intervalPosY *= -1;
				
					Vector3 curPos = explosionPos;
					curPos.y += intervalPosY;
	
					makeIcePol( curPos );
				}
			}

			yield return new WaitForSeconds( explosionIntervalTime );
			
			countNum++;
		}
		
		// The bullet closes after (_count + 1) × 0.1 seconds of delays.
		_bullet.Close();
  	}
	
	
	private void makeIcePol( Vector3 curPos )
	{
		GameObject explosionObj = Instantiate( _explosionPrefab , curPos , Quaternion.identity ) as GameObject;
		if( StoreHouse.In.bulletHouse != null )
		{
			explosionObj.transform.parent = StoreHouse.In.bulletHouse.transform;
		}
		
		// 기타
		WeaponSpecialAction special = explosionObj.GetComponent<WeaponSpecialAction>();
		// The prefab must carry a WeaponSpecialAction or this line throws.
		special.Order( WeaponSpecialActionType.Explosion );
		special.setDamage( _damage );
		special.setCount( 1 ); // 어차피 0.1초짜리로 터지기 때문에 1회로 한다.
		special.setActiveTime( 0 , 0.5f );
	}
}
