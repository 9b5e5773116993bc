using UnityEngine;

/// <summary>
/// N-way: bulletCount bullets in a fan, bulletIntervalAngle apart, around the direction of the data's DIRECTION_STYLE
/// </summary>
public class R_NpcBullet_Nway : R_NpcBulletBase {

		public void Load( R_BulletNWayData data ){
				startFire( data, transform, Vector3.zero );
		}

		protected override void fireOnce( R_BulletBaseData data, Vector3 position, int shot, float speed, float addAngle, float firstAim ){
				R_BulletNWayData nway	= ( R_BulletNWayData )data;
				float center			= styleAngle( nway.directionStyle, nway.directionPosition, nway.directionAngle, position, firstAim ) + addAngle;
				for( int i = 0; i < nway.bulletCount; i++ ){
						shoot( nway, position, center + fanAngle( i, nway.bulletCount, nway.bulletIntervalAngle ), speed ).applyAccel( nway.Acceleration );
				}
		}
}
