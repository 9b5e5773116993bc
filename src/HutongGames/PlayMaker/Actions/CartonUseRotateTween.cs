/*
 * PlayMaker action that rotates the owner by rotateAngle, relative to its current local rotation,
 * over time seconds. The state finishes at once, or, with endCheck set, when the rotation
 * completes.
 */
using UnityEngine;
using DG.Tweening;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
	[Tooltip("Npc Action Using Rotate Tween")]
	public class CartonUseRotateTween : FsmStateAction
	{	
		public FsmOwnerDefault gameObject;

		public FsmVector3 rotateAngle;

		public FsmFloat time;

		public FsmBool endCheck;
	
		private Transform ownerTransform;

		public override void OnEnter()  
		{
			ownerTransform = Fsm.GetOwnerDefaultTarget(gameObject).transform;

			DoTween();
			
			if (!endCheck.Value) 
			{
				Finish();
			}
		}

		public override void Reset()
		{
			gameObject = null;
			rotateAngle = null;
			time = 0f;

			endCheck = false;

			ownerTransform = null;
		}

		private void DoTween()
		{
			Tweener myTweener;
			// SetRelative adds rotateAngle to the current local angles instead of using it as a
			// target.
			myTweener = ownerTransform.DOLocalRotate(rotateAngle.Value,time.Value,RotateMode.Fast).SetRelative();
			if (endCheck.Value) 
			{
				myTweener.OnComplete(PathComplete);
			}
		}

		protected void PathComplete()
		{
			Finish();
		}
	}
}
