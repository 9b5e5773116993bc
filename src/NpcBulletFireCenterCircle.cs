using UnityEngine;

/// <summary>
/// The circle that an exploding double bullet fires from where it was (npcBulletPoolManager holds one for all)
/// </summary>
public class NpcBulletFireCenterCircle : R_NpcBullet_Circle {

		public void Load( R_BulletCircleData data, Vector3 position ){
				startFire( data, null, position );
		}
}
