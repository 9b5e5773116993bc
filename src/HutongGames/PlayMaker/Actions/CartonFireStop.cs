/*
 * On entry, calls StopOrder on each assigned bullet manager and then finishes in the same frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
	[Tooltip("Npc BulletManager Fire Stop")]
	public class CartonFireStop : FsmStateAction 
	{
		public FsmObject[]	bulletMgrs;
		
		public override void Reset()
		{
			bulletMgrs = new FsmObject[0];
		}
		
		public override void OnEnter()
		{
			DoStopOrder();
			
			Finish();
		}

		void DoStopOrder()
		{
			for( int i=0; i<bulletMgrs.Length; ++i )
			{
				R_BulletManager _manager = bulletMgrs[i].Value as R_BulletManager;
				
				_manager.StopOrder();
			}			
		}
	}
}
