using UnityEngine;

/// <summary>
/// The alarm shown at a bullet manager before it fires: PlayOn plays the clip of the image type,
/// playOnComplete is told when it has played (isPlaying is false at once without such a clip); it shows until it is recycled.
/// </summary>
public class BulletManagerAlarm : RecycleObject {

		/// <summary>
		/// clip of each CartonActionEnums.FireSupportImageType
		/// </summary>
		public string[]					clipNames					= null;

		[HideInInspector]
		public System.Action			playOnComplete				= null;

		private tk2dSpriteAnimator		_animator					= null;

		protected override void OnEnable(){
				if( isInit == false ){
						isInit					= true;
						_animator				= GetComponent<tk2dSpriteAnimator>();
						_animator.AnimationCompleted	= playEnd;
				}
		}

		public override void Clear(){
				playOnComplete					= null;
				_animator.Stop();
		}

		public bool isPlaying{
				get{ return _animator.Playing; }
		}

		public void PlayOn( int index ){
				_animator.Play( clipNames[index] );
		}

		void playEnd( tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip ){
				System.Action complete			= playOnComplete;
				playOnComplete					= null;
				if( complete != null ) complete();
		}
}
