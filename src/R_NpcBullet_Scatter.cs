/*
 * Fires one volley per fireOnce call: bulletCount bullets centred on aimAngle from the firing
 * position plus addAngle, each turned by its own uniform random offset and then given the data's
 * Acceleration.
 */
using UnityEngine;

/// <summary>
/// Scatter: bulletCount bullets toward the player, each turned at random within containedAngle
/// </summary>
public class R_NpcBullet_Scatter : R_NpcBulletBase {

		public void Load( R_BulletScatterData data ){
				startFire( data, transform, Vector3.zero );
		}

		protected override void fireOnce( R_BulletBaseData data, Vector3 position, int shot, float speed, float addAngle, float firstAim ){
				R_BulletScatterData scatter	= ( R_BulletScatterData )data;
				float center				= aimAngle( position ) + addAngle;
				// Half the cone goes to each side: a containedAngle of 30 gives offsets from -15
				// to 15 around center.
				float half					= scatter.containedAngle * 0.5f;
				for( int i = 0; i < scatter.bulletCount; i++ ){
						shoot( scatter, position, center + Random.Range( -half, half ), speed ).applyAccel( scatter.Acceleration );
				}
		}
}
