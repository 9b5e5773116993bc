using UnityEngine;

/// <summary>
/// The n-way that an exploding double bullet fires from where it was (npcBulletPoolManager holds one for all)
/// </summary>
public class NpcBulletFireCenterNway : R_NpcBullet_Nway {

		public void Load( R_BulletNWayData data, Vector3 position ){
				startFire( data, null, position );
		}
}
