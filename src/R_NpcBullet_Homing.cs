using UnityEngine;

/// <summary>
/// Homing: bulletCount bullets that home in on where the player is at the volley, then fly on straight
/// </summary>
public class R_NpcBullet_Homing : R_NpcBulletBase {

		public void Load( R_BulletHomingData data ){
				startFire( data, transform, Vector3.zero );
		}

		protected override void fireOnce( R_BulletBaseData data, Vector3 position, int shot, float speed, float addAngle, float firstAim ){
				R_BulletHomingData homing	= ( R_BulletHomingData )data;
				// without a player, a point below the game view
				Vector3 target				= player() != null ? player().position : position + Vector3.down * 60f;
				for( int i = 0; i < homing.bulletCount; i++ ){
						shoot( homing, position, angleTo( position, target ) + addAngle, speed ).switchHomingMode( target, homing.Acceleration, homing.homingAngle, speed, homing.giveUpTime );
				}
		}
}
