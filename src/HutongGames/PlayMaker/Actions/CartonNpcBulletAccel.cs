/*
 * AccelData holds one set of bullet acceleration settings. On entry the action copies its own
 * settings into a fresh AccelData for each assigned bullet manager, hands it over, and finishes in
 * the same frame.
 */
using UnityEngine;

public class AccelData
{
	public CartonActionEnums.ApplyTimeType	applyType;
	public curveType	applyAccelType;
	public float		applyTime;
	public float		addSpeed;
	
	public AccelData()
	{ }
	
	/// <summary>
	/// Resets only time and speed; applyType and applyAccelType keep their values.
	/// </summary>
	public void Clear()
	{
		applyTime	= 0.0f;
		addSpeed	= 0.0f;
	}
}

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
	public class CartonNpcBulletAccel : FsmStateAction 
	{
		public FsmObject[]		bulletMgrs;
		
		public CartonActionEnums.ApplyTimeType	applyType;
		public curveType		applyAccelType;
		public FsmFloat			applyTime;		
		public FsmFloat			addSpeed;
		
		public override void Reset()
		{
			// An empty array makes the action finish without doing anything.
			bulletMgrs		= new FsmObject[0];
			
			applyTime		= null;
			addSpeed		= null;
		}
		
		public override void OnEnter()
		{
			DoApplyAccel();
			
			Finish();
		}
		
		void DoApplyAccel()
		{
			for( int i=0; i<bulletMgrs.Length; ++i )
			{
				// Each manager is given its own AccelData object rather than a shared one.
				AccelData accel			= new AccelData();
				accel.applyType			= applyType;
				accel.applyAccelType	= applyAccelType;
				accel.applyTime			= applyTime.Value;
				accel.addSpeed			= addSpeed.Value;
					
				R_BulletManager _manager = bulletMgrs[i].Value as R_BulletManager;
				_manager.setAccelData( accel );
			}
		}
	}
}
