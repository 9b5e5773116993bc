/*
 * On any trigger contact, spawns a pooled splash animation at the bullet under bulletHouse and
 * plays "Splash" on the player bullet layer. It then sets the splash up as an Explosion special
 * action using the stored damage and count. setActionInfo must supply the prefab before a contact,
 * since Clear sets it back to null.
 */
using UnityEngine;

public class SplashAction : WeaponAction
{
	// 무엇이 터지는가
	public SpriteAniSupport _splashPrefab;
	
	// 어떤 피해량인가
	private float _splashDamage = 0f;

	// 몇번 관통하는가
	// 0일시 관통 없다
	private int _splashDamageCount = 0;

	public void setActionInfo( SpriteAniSupport _prefab , float _damage , int _count )
	{
		_splashPrefab = _prefab;
		_splashDamage = _damage;
		_splashDamageCount = _count;
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		_bullet.actionTrigger = this.ActionTrigger;
	}

	public override void Clear()
	{
		_splashPrefab = null;
		_splashDamage = 0f;
		_splashDamageCount = 0;
	}
	
	private void FixedUpdate()
	{
	}

	private void ActionTrigger( Collider2D col )
	{
		if( col == null ) return;
		
		// Any non-null collider sets off the splash; no tag is checked.
		RunAction();
	}
	
	public void RunAction()
	{
		SpriteAniSupport splash = _splashPrefab.Spawn( _transform.position );
		splash.transform.parent = StoreHouse.In.bulletHouse.transform;
		// The spawned splash must carry a WeaponSpecialAction for the setup below to work.
		splash.Load( "Splash" , gameSortingLayers.bullet_player , true );

		// 기타
		WeaponSpecialAction special = splash.GetComponent<WeaponSpecialAction>();
		special.Order( WeaponSpecialActionType.Explosion );
		special.setDamage( _splashDamage );
		special.setCount( _splashDamageCount );
	}
}
