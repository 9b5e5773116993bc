using UnityEngine;

/// <summary>
/// Circle: bulletCount bullets evenly around 360 degrees from directionAngle.
/// ODD_PATTERN turns every odd volley by half a step, so its bullets fly between those of the volley before.
/// </summary>
public class R_NpcBullet_Circle : R_NpcBulletBase {

		public void Load( R_BulletCircleData data ){
				startFire( data, transform, Vector3.zero );
		}

		protected override void fireOnce( R_BulletBaseData data, Vector3 position, int shot, float speed, float addAngle, float firstAim ){
				R_BulletCircleData circle	= ( R_BulletCircleData )data;
				float step					= 360f / circle.bulletCount;
				float start					= circle.directionAngle + addAngle;
				if( circle.circle_pattern == CIRCLE_STYLE.ODD_PATTERN && shot % 2 == 1 ) start += step * 0.5f;
				for( int i = 0; i < circle.bulletCount; i++ ){
						shoot( circle, position, start + step * i, speed ).applyAccel( circle.Acceleration );
				}
		}
}
