/*
 * Spawns NPC bullets and beams from two shared prefabs loaded as managed assets, configures each
 * bullet, and fires the "double" bullet patterns. On enable it loads the prefabs, reads the stage
 * info, caches animation clips by color and bullet name, and builds three pattern data sets tuned
 * to the difficulty. Each spawned bullet gets a scale and collider from its size and name, blue
 * animation and explosion clips, damage from difficulty and stage type, and for double names a
 * delayed explosion. It is then parented under this object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
public class npcBulletPoolManager : MonoBehaviour 
{
	private const bool onlyBlueColor = true;
	static npcBulletPoolManager instance;

	/// <summary>
	/// Searches the scene only while no instance is cached. When none exists it returns null and
	/// searches again on the next access.
	/// </summary>
	public static npcBulletPoolManager In
	{
		get {
			if( instance == null )
			{ instance = FindObjectOfType( typeof( npcBulletPoolManager ) ) as npcBulletPoolManager; }
			return instance; }
	}
	
	R_BulletBeam	r_beamBullet;
	R_Bullet		r_sharedBullet;

	/// <summary>
	/// Read once per enable. initDoubleData and setDamage both read _difficulty from it, so stage
	/// info must be available when this component is enabled.
	/// </summary>
	StageLevelInfo	loadLevel;

	// 난이도에 따른 총알 데미지
	// inspector 에서 지정해줄 것
	public int		easyBulletDamage;
	public int		normalBulletDamage;
	public int		hardBulletDamage;

	/// <summary>
	/// Used instead of the values above when the stage type is special.
	/// </summary>
	public int		SpecialEasyBulletDamage;
	public int		SpecialNormalBulletDamage;
	public int		SpecialHardBulletDamage;

	/// <summary>
	/// Indexed by (int)NpcBulletNames, so there must be an entry at every bullet name's index that
	/// is spawned.
	/// </summary>
	public NpcBulletCollider[]	R_bulletCollider;

	Transform		_transform;

	/// <summary>
	/// Order matters: the clip cache reads the shared bullet prefab loaded just before it, and
	/// initDoubleData reads the difficulty loaded by getStageInfo.
	/// </summary>
	void OnEnable()
	{
		_transform = transform;
		LoadPrefab();
		getStageInfo();
		animationClipCaching();

		initDoubleData();
	}

	/// <summary>
	/// Needs the circle and nway fire components on this same GameObject. The data objects are
	/// rebuilt on every enable. Normal and nway data are both fired through the nway component.
	/// </summary>
	void initDoubleData()
	{
		doubleCircle = GetComponent<NpcBulletFireCenterCircle>();
		doubleNway = GetComponent<NpcBulletFireCenterNway>();

		doubleCircleData = new R_BulletCircleData();

		doubleCircleData.bulletColor = NpcBulletColor.Blue;
		doubleCircleData.bulletSize = NpcBulletSize.M;
		doubleCircleData.bulletName = NpcBulletNames.Circle;

		doubleNwayData = new R_BulletNWayData();
		doubleNwayData.bulletColor = NpcBulletColor.Blue;
		doubleNwayData.bulletSize = NpcBulletSize.L;
		doubleNwayData.bulletName = NpcBulletNames.Bar;

		doubleNormalData = new R_BulletNWayData();
		doubleNormalData.bulletColor = NpcBulletColor.Blue;
		doubleNormalData.bulletSize = NpcBulletSize.L;
		doubleNormalData.bulletName = NpcBulletNames.Bar;
		
		// For example, hard gives the circle 16 bullets, fired twice 0.1 s apart with rotateAngle
		// 12. Easy sets no repeat support on the circle. A difficulty outside these three cases
		// leaves counts and repeats at their defaults.
		switch(loadLevel._difficulty)
		{
			case StageDifficulty.easy : 
				{
					#region circle
					doubleCircleData.bulletCount = 14;
					#endregion

					#region nway
					doubleNwayData.bulletCount = 5;
					doubleNwayData.bulletIntervalAngle = 15;

					doubleNwayData._refeatSupport = new R_RefeatSupport();
					doubleNwayData._refeatSupport.Count = 2;
					doubleNwayData._refeatSupport.Interval = 0.3f;
					doubleNwayData.directionStyle = DIRECTION_STYLE.FIRST_AIMING;
					

					#endregion

					#region normal
					doubleNormalData.bulletCount = 1;
					
					doubleNormalData._refeatSupport = new R_RefeatSupport();
					doubleNormalData._refeatSupport.Count = 2;
					doubleNormalData._refeatSupport.Interval = 0.3f;
					doubleNormalData.directionStyle = DIRECTION_STYLE.FIRST_AIMING;
					#endregion
				}
				break;
			case StageDifficulty.normal :
				{
					#region Circle
					doubleCircleData.bulletCount = 15;
					
					doubleCircleData._refeatSupport = new R_RefeatSupport();
					doubleCircleData._refeatSupport.Count = 2;
					doubleCircleData._refeatSupport.Interval = 0.2f;
					doubleCircleData._refeatSupport.rotateAngle = 12.0f;
					#endregion

					#region nway
					doubleNwayData.bulletCount = 5;
					doubleNwayData.bulletIntervalAngle = 10;

					doubleNwayData._refeatSupport = new R_RefeatSupport();
					doubleNwayData._refeatSupport.Count = 3;
					doubleNwayData._refeatSupport.Interval = 0.2f;
					doubleNwayData.directionStyle = DIRECTION_STYLE.AIMING;

					#endregion

					#region normal
					doubleNormalData.bulletCount = 1;
					
					doubleNormalData._refeatSupport = new R_RefeatSupport();
					doubleNormalData._refeatSupport.Count = 3;
					doubleNormalData._refeatSupport.Interval = 0.2f;
					doubleNormalData.directionStyle = DIRECTION_STYLE.AIMING;
					#endregion
				}
				break;
			case StageDifficulty.hard :
				{
					#region Circle
					doubleCircleData.bulletCount = 16;
					
					doubleCircleData._refeatSupport = new R_RefeatSupport();
					doubleCircleData._refeatSupport.Count = 2;
					doubleCircleData._refeatSupport.Interval = 0.1f;
					doubleCircleData._refeatSupport.rotateAngle = 12.0f;
					#endregion

					#region nway
					doubleNwayData.bulletCount = 5;
					doubleNwayData.bulletIntervalAngle = 30;

					doubleNwayData._refeatSupport = new R_RefeatSupport();
					doubleNwayData._refeatSupport.Count = 3;
					doubleNwayData._refeatSupport.Interval = 0.1f;
					doubleNwayData.directionStyle = DIRECTION_STYLE.AIMING;

					#endregion

					#region normal
					doubleNormalData.bulletCount = 1;
					
					doubleNormalData._refeatSupport = new R_RefeatSupport();
					doubleNormalData._refeatSupport.Count = 3;
					doubleNormalData._refeatSupport.Interval = 0.1f;
					doubleNormalData.directionStyle = DIRECTION_STYLE.AIMING;
					#endregion
				}
				break;
		}

	}

	/// <summary>
	/// Clears each inner clip list and the outer lists; animationClipCaching refills them on the
	/// next enable.
	/// </summary>
	void OnDisable()
	{
		if( explosionClipList != null )
		{ explosionClipList.Clear(); }
		
		if( BulletClipList != null )
		{
			for( int i=0; i<BulletClipList.Count; ++i )
			{ BulletClipList[i].Clear(); }
			BulletClipList.Clear();
		}
	}

	void LoadPrefab()
	{
		r_sharedBullet = (R_Bullet)ManagedAssetManager.getAsset( ManagedAssetNames.monsterBullet, typeof( R_Bullet ) );
		if( r_sharedBullet == null )
		{
		}

		r_beamBullet = (R_BulletBeam)ManagedAssetManager.getAsset( ManagedAssetNames.monsterBeam, typeof( R_BulletBeam ) );
		if( r_beamBullet == null )
		{
		}
	}

	void getStageInfo()
	{
		loadLevel = SceneManager.getStageLevelInfo();
	}

	/// <summary>
	/// Builds two lookups from the shared bullet's animator. explosionClipList holds one
	/// "{color}_Explosion" clip per color from Blue to Red. BulletClipList[color][name] holds
	/// "R_{color}_{name}" clips for names from Circle through Max, inclusive. Lookups by (int)color
	/// or (int)name line up with these lists only while the enums run consecutively from zero.
	/// </summary>
	void animationClipCaching()
	{
		tk2dSpriteAnimator anim = r_sharedBullet.GetComponent<tk2dSpriteAnimator>();

		if( explosionClipList == null )
		{ explosionClipList = new List<tk2dSpriteAnimationClip>(); }
		explosionClipList.Clear();

		for( NpcBulletColor i=NpcBulletColor.Blue; i<=NpcBulletColor.Red; ++i )
		{
			// The shared StringBuilder is emptied before each name is formatted.
			sb.Length = 0;
			sb.AppendFormat( "{0}_Explosion", i );
			
			explosionClipList.Add( anim.GetClipByName( sb.ToString() ) );
		}
		
		if( BulletClipList == null )
		{ BulletClipList = new List<List<tk2dSpriteAnimationClip>>(); }
		BulletClipList.Clear();

		for( NpcBulletColor color = NpcBulletColor.Blue; color<= NpcBulletColor.Red; ++color )
		{
			List<tk2dSpriteAnimationClip> clipList = new List<tk2dSpriteAnimationClip>();
			
			for( NpcBulletNames i=NpcBulletNames.Circle; i<=NpcBulletNames.Max; ++i )
			{
				sb.Length = 0;
				sb.AppendFormat( "R_{0}_{1}", color, i );
				
				clipList.Add( anim.GetClipByName( sb.ToString() ) );
			}
			
			BulletClipList.Add( clipList );
		}
	}

	/// <summary>
	/// The beam is parented under this manager's transform.
	/// </summary>
	public R_BulletBeam R_BeamInstantiate( Vector3 position )
	{
		R_BulletBeam _instance = r_beamBullet.Spawn(position);
		_instance.transform.parent = _transform;


		return _instance;
	}

	/// <summary>
	/// Steps run in a fixed order: scale and collider, animation clip, explosion clip, damage,
	/// double-bullet setup. The same instance is returned after being parented.
	/// </summary>
	public R_Bullet R_bulletInstantiate( NpcBulletColor bulletColor, NpcBulletSize bulletSize, NpcBulletNames bulletName,
	                                     Vector3 position, Quaternion rotation )
	{
		R_Bullet _instance = r_sharedBullet.Spawn( position, rotation );

		setR_Collider( _instance, bulletSize, bulletName );
		setBulletClip( _instance, bulletColor, bulletName );
		setExplosion( _instance, bulletColor );
		setDamage( _instance );

		setDoubletBullet( _instance, bulletName );

		return setR_BulletInstantiate( _instance );
	}

	/// <summary>
	/// Each double name stores its name on the bullet and schedules an explosion; the three delays
	/// are all 1.5 s. Other names skip both steps.
	/// </summary>
	void setDoubletBullet( R_Bullet _instance, NpcBulletNames bulletName )
	{
		if( bulletName == NpcBulletNames.DoubleNormal )
		{
			_instance.setDoubleBulletName( bulletName );

			_instance.explosionReservation( DoubleNormalExplosionTime );
		}
		if( bulletName == NpcBulletNames.DoubleNway )
		{
			_instance.setDoubleBulletName( bulletName );

			_instance.explosionReservation( DoubleNwayExplosionTime );
		}
		if( bulletName == NpcBulletNames.DoubleCircle )
		{
			_instance.setDoubleBulletName( bulletName );

			_instance.explosionReservation( DoubleCircleExplosionTime );
		}
	}

	// 인터벌 총알 소환 당시 시간초.
	// 즉시 폭발이 되지 않을 경우 지정
	void setExplosionReservation( R_Bullet _instance )
	{
		_instance.explosionReservation( 1.5f );
	}

	R_Bullet setR_BulletInstantiate( R_Bullet _instance )
	{
		_instance.transform.parent = _transform;

		return _instance;
	}

	void setR_Collider( R_Bullet _instance, NpcBulletSize bulletSize, NpcBulletNames bulletName )
	{
		// Scale by size is M 0.5, L 0.7 and L2 1.0. Any other size leaves localScale unchanged.
		switch( bulletSize )
		{
			case NpcBulletSize.M :
				_instance.transform.localScale = Vector3.one * 0.5f; break;
			case NpcBulletSize.L :
				_instance.transform.localScale = Vector3.one * 0.7f; break;
			case NpcBulletSize.L2 :
				_instance.transform.localScale = Vector3.one * 1.0f; break;
		}

		NpcBulletCollider _collider = R_bulletCollider[(int)bulletName];
		_instance.loadCollider( _collider );
	}

	void setExplosion( R_Bullet _instance, NpcBulletColor color )
	{
		// The color argument is overwritten, so every bullet gets the Blue explosion clip.
		color = NpcBulletColor.Blue;
		_instance.loadExplosion( explosionClipList[(int)color] );
	}

	void setBulletClip( R_Bullet _instance, NpcBulletColor bulletColor, NpcBulletNames bulletName )
	{
		// Likewise forced to Blue, so only the bullet name picks the clip. A red Bar uses
		// BulletClipList[(int)Blue][(int)Bar].
		bulletColor = NpcBulletColor.Blue;
		tk2dSpriteAnimationClip	clip = BulletClipList[(int)bulletColor][(int)bulletName];
		_instance.loadAnimator( clip );
	}

	void setDamage( R_Bullet _instance )
	{
		// Difficulty picks the tier and stage type picks special or regular damage; normal with a
		// special stage gives SpecialNormalBulletDamage. An unlisted difficulty leaves
		// _bulletDamage as it was.
		switch( loadLevel._difficulty )
		{
			case StageDifficulty.easy:
				{
					if( loadLevel._type == StageType.special )
					{
						_instance._bulletDamage = SpecialEasyBulletDamage;
					}
					else
					{
						_instance._bulletDamage = easyBulletDamage;
					}
				}
				break;
			case StageDifficulty.normal :
				{
					if( loadLevel._type == StageType.special )
					{
						_instance._bulletDamage = SpecialNormalBulletDamage;
					}
					else
					{
						_instance._bulletDamage = normalBulletDamage;
					}
				}
				break;
			case StageDifficulty.hard :
				{
					if( loadLevel._type == StageType.special )
					{
						_instance._bulletDamage = SpecialHardBulletDamage;
					}
					else
					{
						_instance._bulletDamage = hardBulletDamage;
					}
				}
				break;
		}
	}



	/// <summary>
	/// The speed is written into the stored pattern data before firing and stays there until the
	/// next call. DoubleNormal also fires through the nway component, using single-bullet data.
	/// Names other than the three double names do nothing.
	/// </summary>
	public void R_DoubleBulletFire( NpcBulletNames bulletName, Vector3 position, float speed )
	{
		if( bulletName == NpcBulletNames.DoubleNormal )
		{
			doubleNormalData.bulletSpeed = speed;
			doubleNway.Load( doubleNormalData, position );
		}
		else if( bulletName == NpcBulletNames.DoubleNway )
		{
			doubleNwayData.bulletSpeed = speed;
			doubleNway.Load( doubleNwayData, position );
		}
		else if( bulletName == NpcBulletNames.DoubleCircle )
		{
			doubleCircleData.bulletSpeed = speed;
			doubleCircle.Load( doubleCircleData, position );
		}
	}

	public void allDoubleBulletExplosion()
	{
		int _bulletCount;
		// Triggers the explosion of every bullet held by both fire components; the returned counts
		// are not used.
		doubleNway.allBulletExplosion(out _bulletCount );
		doubleCircle.allBulletExplosion(out _bulletCount );
	}
	//////////////////////////////////////////////////////
	////////////////// new bullet Logic //////////////////
	//////////////////////////////////////////////////////
	StringBuilder sb = new StringBuilder();

	List<tk2dSpriteAnimationClip>	explosionClipList;
	List<List<tk2dSpriteAnimationClip>>		BulletClipList;

	readonly float DoubleNormalExplosionTime = 1.5f;
	readonly float DoubleNwayExplosionTime = 1.5f;
	readonly float DoubleCircleExplosionTime = 1.5f;

	NpcBulletFireCenterCircle doubleCircle;
	R_BulletCircleData doubleCircleData;

	NpcBulletFireCenterNway doubleNway;
	R_BulletNWayData doubleNwayData;

	R_BulletNWayData doubleNormalData;
}
