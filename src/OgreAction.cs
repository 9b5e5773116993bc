/*
 * On contact with an Npc, Enemy or EnemyLifeStone tag, spawns the explosion prefab on the struck
 * object and sets it up as a Dot special action. That action ticks _damage every _interval for
 * _maintainTime. Each qualifying contact spawns a new effect, and this class does not move the
 * bullet.
 */
using UnityEngine;

public class OgreAction : WeaponAction
{
	// 무엇이 터지는가
	public GameObject _explosionPrefab;
	
	// 얼마의 피해를 입히는가
	private float _damage;
	// 어떤 간격으로 입히는가
	private float _interval;
	// 얼마동안 입히는가
	private float _maintainTime;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		// Hooking the bullet's trigger callback on enable routes contacts to ActionTrigger.
		_bullet.actionTrigger = this.ActionTrigger;
	}
	
	public void setActionInfo( GameObject explosionPrefab , float interval , float maintainTime , float damage )
	{
		_explosionPrefab = explosionPrefab;
		_interval = interval;
		_maintainTime = maintainTime;
		_damage = damage;
	}
	
	private void ActionTrigger( Collider2D col )
	{
		if( col == null ) return;
		
		if( col.CompareTag( c_gameTag.Npc ) )
		{
			Proc_Explosion( col.transform );
		}
		else if( 
			   col.gameObject.CompareTag( c_gameTag.Enemy ) 
			|| col.gameObject.CompareTag( c_gameTag.EnemyLifeStone )
			)
		{
			Proc_Explosion( col.transform );
		}
	}
	
	//===============================================================================
	// Proc
	//===============================================================================
	
	private void Proc_Explosion( Transform target )
	{
		GameObject explosionObj = Instantiate( _explosionPrefab ) as GameObject;
		// The effect starts at the target's position, not the bullet's.
		explosionObj.transform.position = target.position;
		if( StoreHouse.In.bulletHouse != null )
		{
			explosionObj.transform.parent = StoreHouse.In.bulletHouse.transform;
		}
		
		// 기타
		WeaponSpecialAction special = explosionObj.GetComponent<WeaponSpecialAction>();
		special.Order( WeaponSpecialActionType.Dot );
		// The offset passed is the bullet's position relative to the target at the moment of
		// impact.
		special.setDot( target , _transform.position - target.position , _interval , _maintainTime , _damage );
	}
}
