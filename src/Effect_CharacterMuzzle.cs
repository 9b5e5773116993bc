/*
 * Spawns pooled sprite-animation effects around a character. On every enable it caches its own
 * transform once, fetches the two burst effect assets from ManagedAssetManager and hands them to
 * ObjectPoolExtensions. After that, BurstPlay and SuperBurstExplosionPlay spawn copies from those
 * pools and parent them under this object. Each play method returns early when its asset lookup
 * came back null, so OnEnable has to run before any effect is played. MuzzlePlay turns a direction
 * into a Z rotation before handing off to muzzleInstantiate.
 */
using UnityEngine;
using DG.Tweening;

public class Effect_CharacterMuzzle : MonoBehaviour {
	
	private SpriteAniSupport			_bulletBurstEffect					= null						;
	private SpriteAniSupport			_superUnitBurstEffect				= null						;
    
    /// <summary>
    /// Guards the one-time transform caching, so a later re-enable only reloads and re-pools the
    /// assets.
    /// </summary>
    private bool                    init                                = false                     ;
	
	private string					muzzleName							= "CharacterMuzzle"			;
	private Transform				_transform							= null						;
	/// <summary>
	/// Reference direction for MuzzlePlay: a dir equal to this gives an angle of 0 and so no
	/// rotation.
	/// </summary>
	private Vector3 				defaultDirection					= Vector3.up                ;

	private void OnEnable()
	{
        if (!init)
        {
            init        = true;
            _transform  = this.transform;
        }
		
		LoadPrefab();
        Pooling();
	}
	private void LoadPrefab()
	{
		// The bullet burst asset is fetched only while the field is still null, but the super
		// burst asset below is fetched again on every enable.
		if( _bulletBurstEffect == null)
		{
			_bulletBurstEffect = ManagedAssetManager.getAsset( ManagedAssetNames.CharacterBulletBurst, typeof(SpriteAniSupport)) as SpriteAniSupport;
		}
		
		_superUnitBurstEffect = ManagedAssetManager.getAsset( ManagedAssetNames.SuperBurstExplosion, typeof(SpriteAniSupport)) as SpriteAniSupport	;
	}
    
    // 오브젝트를 생성해서 풀에 넣는다
    private void Pooling()
    {
		ObjectPoolExtensions.Pooling<SpriteAniSupport>( _bulletBurstEffect, 100);
		ObjectPoolExtensions.CreatePool<SpriteAniSupport>( _superUnitBurstEffect);
    }
	public	SpriteAniSupport MuzzlePlay(Transform _refTransform)
	{
		return muzzleInstantiate(_refTransform, Quaternion.identity );
	}
	
	public  SpriteAniSupport MuzzlePlay(Transform _refTransform, Vector3 dir )
	{
		Quaternion rot;
		rot = new Quaternion();
		// Vector3.Angle is unsigned (0 to 180), so the sign comes from dir.x. For example, dir
		// (-1,0,0) gives angle 90 and euler Z +90, which turns up toward the left; dir (1,0,0)
		// gives Z -90.
		float angle = Vector3.Angle(defaultDirection, dir);
		if( dir.x < 0)
		{
            rot.eulerAngles = new Vector3(0, 0, angle);
		}
		
		else
		{
            rot.eulerAngles = new Vector3(0, 0, -angle);
		}
		return muzzleInstantiate(_refTransform, rot );
	}
	
	public void BurstPlay( characterBulletBurstKinds kind, Transform other, Transform _refTransform)
	{
		if(_bulletBurstEffect == null )
		{
			return ;
		}
		SpriteAniSupport _effect;
		
		// The integer Random.Range excludes its upper bound, so 1 to 4 pieces are spawned.
		int burstCount = Random.Range(1, 5);
		
		
		for( int k= 0; k < burstCount; ++k)
		{
			Vector3 retDir = Vector3.zero;
			// Each piece is offset by up to 2 units in x and y. The offset is centred on other
			// when it is given, otherwise on _refTransform.
			retDir.x   = Random.Range(-2.0f, 2.0f);
			retDir.y   = Random.Range(-2.0f, 2.0f);		
			
			_effect = _bulletBurstEffect.Spawn(other == null ? _refTransform.position + retDir : other.position + retDir);
			_effect.transform.parent = _transform;
			float scale = UnityEngine.Random.Range(0.5f, 1.0f);
			_effect.setScale( scale);
			float alpha = UnityEngine.Random.Range(0.5f, 1.0f);
			_effect.setAlpha( alpha);
			
			// Each piece drifts straight up at 10 units per second through its 2D rigidbody.
			_effect.rigidbody2D.velocity = ((Vector2)Vector3.up) * 10;
			
			_effect.DefaultPlay();
		}
	}
	public void SuperBurstExplosionPlay(Transform other, Transform _refTransform)
	{
		if( _superUnitBurstEffect == null)
		{
			return ;
		}
	
		
		
		SpriteAniSupport _effect = _superUnitBurstEffect.Spawn( _refTransform.position);
		
		_effect.transform.parent = _transform;
		float scale = UnityEngine.Random.Range(0.4f, 1.2f);
		_effect.setScale( scale);
		
		// The integer Random.Range gives a Z rotation from 0 to 179 degrees.
		_effect.transform.localEulerAngles = new Vector3(0f,0f,UnityEngine.Random.Range(0,180));
		_effect.DefaultPlay();
	}
	
	private SpriteAniSupport muzzleInstantiate(Transform _refTransform, Quaternion rot)
	{
		return null;
	}
}
