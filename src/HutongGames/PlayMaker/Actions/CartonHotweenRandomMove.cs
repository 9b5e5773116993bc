/*
 * Moves the owner to a random offset from where it stands, using a DOTween move, and finishes only
 * when the tween completes. X and Y offsets are drawn between their min and max, and the z offset
 * is always zero.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using DG.Tweening;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
	[Tooltip("Npc Hotween Move Pattern")]
	public class CartonHotweenRandomMove : FsmStateAction 
	{	
		public FsmOwnerDefault 	gameObject;

		public FsmFloat			targetXMin;
		public FsmFloat			targetXMax;

		public FsmFloat			targetYMin;
		public FsmFloat			targetYMax;
		
		public FsmFloat			tweenTime;
		
		public EaseType			tweenEaseType;
		
		Transform				ownerTransform;
	
		public override void OnEnter()
		{
			ownerTransform = Fsm.GetOwnerDefaultTarget( gameObject ).transform;
		
			DoMoveNextPosition();
		}

		public override void Reset()
		{
			gameObject	= null;
			targetXMin	= 0.0f;
			targetXMax	= 0.0f;
			
			targetYMin	= 0.0f;
			targetYMax	= 0.0f;
			
			tweenTime	= 0.0f;
			tweenEaseType	= EaseType.Linear;
			
			ownerTransform = null;
		}

		void DoMoveNextPosition()
		{
			float targetX = UnityEngine.Random.Range( targetXMin.Value, targetXMax.Value );
			float targetY = UnityEngine.Random.Range( targetYMin.Value, targetYMax.Value );
			Vector3 _targetPos = new Vector3( targetX, targetY );
			
			// The offset is relative. For example, from (2,1,0) with draws 0.5 and 0.2, the target
			// is (2.5,1.2,0).
			_targetPos += ownerTransform.position;
			DoPath( tweenTime.Value, _targetPos, tweenEaseType );
		}

		void DoPath( float time, Vector3 pos, EaseType _easyType )
		{
			Ease ease;
			// Converts the HOTween ease to a DOTween ease by name: EaseInQuad becomes "InQuad",
			// which parses to Ease.InQuad. Any name that fails to parse falls back to Linear.
			ownerTransform.DOMove( pos, time ).SetEase( Enum.TryParse( _easyType.ToString().Replace( "Ease", "" ), out ease ) ? ease : Ease.Linear ).
				OnComplete( PathComplete );
		}
		
		void PathComplete()
		{
			Finish();
		}
	}
}
