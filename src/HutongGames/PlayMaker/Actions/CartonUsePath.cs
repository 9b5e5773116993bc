/*
 * PlayMaker state action that moves the owner along a named path. OnEnter fetches a path tween
 * from HotweenPathContainer, then applies loop, ease and speed settings to it. With endCheck off,
 * the state finishes at once and the tween keeps running. With endCheck on, the state finishes
 * when the tween completes.
 */
using UnityEngine;
using Holoville.HOTween;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
	[Tooltip("Npc Action Using Path")]
	public class CartonUsePath : FsmStateAction
	{	
		public FsmOwnerDefault gameObject;

		public FsmString _pathName;

		public CartonActionEnums.pathControl _pathControlType;

		public FsmFloat _pathControlValue;

		public FsmBool _useLoop;

		public FsmInt _loopCount;

		public Holoville.HOTween.LoopType _loopType;

		public EaseType _easeType;

		public FsmBool flipMode;

		public FsmBool reverseMode;

		public FsmBool endCheck;
	
		private Transform ownerTransform;

		public override void OnEnter()  
		{
			ownerTransform = Fsm.GetOwnerDefaultTarget(gameObject).transform;

			DoPath();

			if (!endCheck.Value) 
			{
				Finish();
			}
		}

		public override void Reset()
		{
			gameObject = null;
			_pathControlType = CartonActionEnums.pathControl.speed;

			_pathControlValue = 0f;
			_useLoop = false;
			_loopCount = 0;
			_loopType = Holoville.HOTween.LoopType.Incremental;
			_easeType = EaseType.Linear;

			flipMode = false;
			reverseMode = false;

			endCheck = false;

			ownerTransform = null;
		}

		private void DoPath()
		{
			TweenerCore<Vector3, Path, PathOptions> myPathTweener = HotweenPathContainer.Instance.DoFind(ownerTransform,_pathControlValue.Value, _pathName.Value, flipMode.Value, reverseMode.Value);

			// The HOTween loop setting is mapped onto DOTween's, with YoyoInverse mapped to Yoyo.
			// Loops are set only when looping is enabled and the count is nonzero.
			switch (_loopType)
			{
				case Holoville.HOTween.LoopType.Restart:
				{
					if (_useLoop.Value && _loopCount.Value != 0) 
						myPathTweener.SetLoops(_loopCount.Value, DG.Tweening.LoopType.Restart);
					break;
				}
				case Holoville.HOTween.LoopType.Yoyo:
				{
					if (_useLoop.Value && _loopCount.Value != 0) 
						myPathTweener.SetLoops(_loopCount.Value,DG.Tweening.LoopType.Yoyo);
					break;            
				}
				case Holoville.HOTween.LoopType.Incremental:
				{
					if (_useLoop.Value && _loopCount.Value != 0) 
						myPathTweener.SetLoops(_loopCount.Value,DG.Tweening.LoopType.Incremental);
					break;            
				}
				case Holoville.HOTween.LoopType.YoyoInverse:
				{
					if (_useLoop.Value && _loopCount.Value != 0) 
						myPathTweener.SetLoops(_loopCount.Value, DG.Tweening.LoopType.Yoyo);
					break;            
				}
				default:
					break;

			}

			Ease ease;
			// The ease is matched by name with the Ease prefix removed, so EaseInQuad becomes
			// InQuad; a name with no DOTween match falls back to Linear.
			myPathTweener.SetEase(System.Enum.TryParse(_easeType.ToString().Replace("Ease", ""), out ease) ? ease : Ease.Linear);

			if (_pathControlType == CartonActionEnums.pathControl.speed) 
			{
				// DOTween then reads the tween's duration value as a speed.
				myPathTweener.SetSpeedBased(true);
			}
			
			if (endCheck.Value) 
			{
				myPathTweener.OnComplete(PathComplete);
			}
		}

		public override string ErrorCheck ()
		{
			// Reports a path name that the container does not hold; an empty name passes.
			if (!string.IsNullOrEmpty (_pathName.Value) && !HotweenPathContainer.Instance.ContainsPath (_pathName.Value)) 
			{
				return "not find path";
			} 
			if (_pathControlType == CartonActionEnums.pathControl.speed) 
			{
				// Speed mode forces a Linear ease on the action's own setting.
				_easeType = EaseType.Linear;
			}
			return string.Empty;
		}

		protected void PathComplete()
		{
			Finish();
		}
	}
}
