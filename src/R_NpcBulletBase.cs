using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the fire patterns: fires a volley, then the refeat volleys (count, interval, added speed, rotation),
/// and keeps the fired bullets registered with the R_BulletManager beside it (or itself, where there is none).
/// Angles are in degrees from straight down, counterclockwise.
/// </summary>
public class R_NpcBulletBase : MonoBehaviour {

		private R_BulletManager			bulletManager					= null;
		private Dictionary<int, R_Bullet> ownBullets					= null;
		private int						ownBulletNum					= 0;

		private Transform				_playerTransform				= null;
		private bool					playerPosYCheck					= false;
		private System.Action			fireCompleteChecker				= null;
		private int						firingCount						= 0;

		void Awake(){
				bulletManager	= GetComponent<R_BulletManager>();
		}

		void OnDisable(){
				// the coroutines stop with the object: let the manager go on to its next fire
				StopOrder();
		}

		public void setFireCompleteChecker( System.Action checker ){
				fireCompleteChecker	= checker;
		}

		/// <summary>
		/// From now on, no volley is fired from below the player
		/// </summary>
		public void PlayerPosYCheckOn(){
				playerPosYCheck	= true;
		}

		public void StopOrder(){
				StopAllCoroutines();
				if( 0 < firingCount ){
						firingCount		= 0;
						if( fireCompleteChecker != null ) fireCompleteChecker();
				}
		}

		/// <summary>
		/// Fires data from origin (it follows the npc), or from position when origin is null
		/// </summary>
		protected void startFire( R_BulletBaseData data, Transform origin, Vector3 position ){
				firingCount++;
				StartCoroutine( fireProc( data, origin, position ) );
		}

		IEnumerator fireProc( R_BulletBaseData data, Transform origin, Vector3 position ){
				R_RefeatSupport refeat	= data._refeatSupport;
				int shotCount			= 1 + ( refeat != null ? refeat.Count : 0 );
				float speed				= data.bulletSpeed;
				float firstAim			= 0f;
				for( int shot = 0; shot < shotCount; shot++ ){
						if( 0 < shot ) yield return new WaitForSeconds( refeat.Interval );
						if( origin != null ) position = origin.position;
						if( shot == 0 ) firstAim = aimAngle( position );
						if( playerPosYCheck && player() != null && position.y < player().position.y ) continue;
						float addAngle	= refeat != null ? refeat.rotateAngle * shot : 0f;
						fireOnce( data, position, shot, speed + ( refeat != null ? refeat.AddSpeed * shot : 0f ), addAngle, firstAim );
				}
				firingCount--;
				if( firingCount == 0 && fireCompleteChecker != null ) fireCompleteChecker();
		}

		/// <summary>
		/// One volley of the pattern
		/// </summary>
		protected virtual void fireOnce( R_BulletBaseData data, Vector3 position, int shot, float speed, float addAngle, float firstAim ){
		}

		protected R_Bullet shoot( R_BulletBaseData data, Vector3 position, float angle, float speed ){
				R_Bullet bullet	= npcBulletPoolManager.In.R_bulletInstantiate( data.bulletColor, data.bulletSize, data.bulletName, position, Quaternion.Euler( 0f, 0f, angle ) );
				bullet.Load( direction( angle ), speed, this, registBullet( bullet ) );
				bullet.setDoubleBulletInfo( data.bulletCount, data.doubleBulletSpeed );
				return bullet;
		}

		int registBullet( R_Bullet bullet ){
				if( bulletManager != null ) return bulletManager.registBullet( bullet );
				if( ownBullets == null ) ownBullets = new Dictionary<int, R_Bullet>();
				ownBulletNum++;
				ownBullets.Add( ownBulletNum, bullet );
				return ownBulletNum;
		}

		public void removeBullet( int bulletNum ){
				if( bulletManager != null ){
						bulletManager.removeBullet( bulletNum );
				} else if( ownBullets != null ){
						ownBullets.Remove( bulletNum );
				}
		}

		/// <summary>
		/// Explodes the bullets registered here (a pattern without R_BulletManager)
		/// </summary>
		public void allBulletExplosion( out int explosionCount ){
				explosionCount	= 0;
				if( ownBullets == null || ownBullets.Count == 0 ) return;
				List<R_Bullet> bullets	= new List<R_Bullet>( ownBullets.Values );
				for( int i = 0; i < bullets.Count; i++ ){
						bullets[i].explosionOrder( false );
						ScoreManager.AddRemoveBullet();
						explosionCount++;
				}
		}

		protected Transform player(){
				if( _playerTransform == null ){
						GameObject playerObj	= GameObject.FindWithTag( c_gameTag.Player );
						if( playerObj != null ) _playerTransform = playerObj.transform;
				}
				return _playerTransform;
		}

		/// <summary>
		/// Angle from position to the player (straight down without a player)
		/// </summary>
		protected float aimAngle( Vector3 position ){
				if( player() == null ) return 0f;
				return angleTo( position, player().position );
		}

		/// <summary>
		/// Middle of a fan by the data's DIRECTION_STYLE: NORMAL its angle, CENTER toward its position,
		/// AIMING at the player each volley, FIRST_AIMING where the player was at the first volley
		/// </summary>
		protected float styleAngle( DIRECTION_STYLE style, Vector3 directionPosition, int directionAngle, Vector3 position, float firstAim ){
				switch( style ){
				case DIRECTION_STYLE.CENTER:		return angleTo( position, directionPosition );
				case DIRECTION_STYLE.AIMING:		return aimAngle( position );
				case DIRECTION_STYLE.FIRST_AIMING:	return firstAim;
				default:							return directionAngle;
				}
		}

		/// <summary>
		/// Angle of the index-th of count bullets, intervalAngle apart, around the middle of the fan
		/// </summary>
		protected static float fanAngle( int index, int count, float intervalAngle ){
				return ( index - ( count - 1 ) * 0.5f ) * intervalAngle;
		}

		protected static float angleTo( Vector3 from, Vector3 to ){
				Vector3 dir		= to - from;
				dir.z			= 0f;
				float angle		= Vector3.Angle( Vector3.down, dir );
				return dir.x < 0 ? -angle : angle;
		}

		protected static Vector3 direction( float angle ){
				float rad		= angle * Mathf.Deg2Rad;
				return new Vector3( Mathf.Sin( rad ), -Mathf.Cos( rad ), 0f );
		}
}
