/*
 * PlayMaker action that tweens the owner to position in world or local space, optionally on one
 * axis only. It then applies shared loop, ease, speed and completion options. The state finishes
 * at once unless endCheck is set, in which case it finishes when the tween completes.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
	[Tooltip("Npc Action Using Tween")]
	public class CartonUseTween : FsmStateAction
	{	
		public FsmOwnerDefault gameObject;

		public FsmVector3 position;

		public bool useLocalPosition = false;

		public CartonActionEnums.pathControl _tweenControlType;

		public FsmFloat _tweenControlValue;


		public FsmBool fixedX;

		public FsmBool fixedY;

		public FsmBool _useLoop;

		public FsmInt _loopCount;

		public CartonActionEnums.cLoopType _loopType;

		public CartonActionEnums.cEaseType _easeType;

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
			position = null;
			_tweenControlType = CartonActionEnums.pathControl.speed;

			_tweenControlValue = 0f;
			_useLoop = false;
			_loopCount = 0;
			_loopType = CartonActionEnums.cLoopType.Incremental;
			_easeType = CartonActionEnums.cEaseType.Linear;

			endCheck = false;

			ownerTransform = null;
		}

		private void DoTween()
		{
			// fixedX keeps X and tweens only Y, and fixedY keeps Y and tweens only X. fixedX is
			// checked first, so with both set only Y moves. Z moves only when neither flag is set.
			if (useLocalPosition) 
			{
				if (fixedX.Value) 
				{
					applyOptions (ownerTransform.DOLocalMoveY (position.Value.y, _tweenControlValue.Value));
				} 
				else if (fixedY.Value) 
				{
					applyOptions (ownerTransform.DOLocalMoveX (position.Value.x, _tweenControlValue.Value));
				} 
				else 
				{
					applyOptions (ownerTransform.DOLocalMove (position.Value, _tweenControlValue.Value));
				}
			}
			else 
			{
				if (fixedX.Value) 
				{
					applyOptions (ownerTransform.DOMoveY (position.Value.y, _tweenControlValue.Value));
				}
				else if (fixedY.Value) 
				{
					applyOptions (ownerTransform.DOMoveX (position.Value.x, _tweenControlValue.Value));
				}
				else 
				{
					applyOptions (ownerTransform.DOMove (position.Value, _tweenControlValue.Value));
				}
			}
				
		}

		private void applyOptions(Tweener applyTweener)
		{
			// Loops are applied only when looping is enabled and the count is nonzero; DOTween
			// treats a count of -1 as infinite.
			if (_useLoop.Value && _loopCount.Value != 0) 
			{
				applyTweener.SetLoops (_loopCount.Value, CartonUnityHelper.getLoopType (_loopType));
			}
			applyTweener.SetEase(CartonUnityHelper.getEase(_easeType));
			// Speed mode makes DOTween read _tweenControlValue as units per second instead of
			// seconds.
			if (_tweenControlType == CartonActionEnums.pathControl.speed) 
			{
				applyTweener.SetSpeedBased(true);
			}
			if (endCheck.Value) 
			{
				applyTweener.OnComplete(PathComplete);
			}


		}

		protected void PathComplete()
		{

			Finish();
		}

		public override string ErrorCheck ()
		{
			if (_tweenControlType == CartonActionEnums.pathControl.speed) 
			{
				// Speed mode forces a Linear ease on the action's own setting.
				_easeType = CartonActionEnums.cEaseType.Linear;
			}
			return string.Empty;
		}
	}
}
