using UnityEngine;

/// <summary>
/// Beam: bulletCount beams in a fan, bulletIntervalAngle apart, around the direction of the data's DIRECTION_STYLE
/// </summary>
public class R_NpcBullet_Beam : R_NpcBulletBase {

		public void Load( R_BulletBeamData data ){
				startFire( data, transform, Vector3.zero );
		}

		protected override void fireOnce( R_BulletBaseData data, Vector3 position, int shot, float speed, float addAngle, float firstAim ){
				R_BulletBeamData beam	= ( R_BulletBeamData )data;
				float center			= styleAngle( beam.directionStyle, beam.directionPosition, beam.directionAngle, position, firstAim ) + addAngle;
				for( int i = 0; i < beam.bulletCount; i++ ){
						npcBulletPoolManager.In.R_BeamInstantiate( position ).Load( direction( center + fanAngle( i, beam.bulletCount, beam.bulletIntervalAngle ) ), beam.bulletDamage );
				}
		}
}
