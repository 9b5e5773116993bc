/*
 * Shows the alarm of Alarm fire-support events at this object, one at a time. It recycles the
 * alarm when it is replaced, turned off or disabled, and runs the completion callback when the
 * alarm finishes, or at once if none plays.
 */
using UnityEngine;

/// <summary>
/// What a bullet manager shows besides its bullets: the alarm before a fire (CartonNpcBulletSwitchOnOff)
/// </summary>
public class R_BulletManagerSupport : MonoBehaviour {

		private BulletManagerAlarm		alarm						= null;

		void OnDisable(){
				alarmOff();
		}

		public void inputEvent( NpcFireSupportData data ){
				if( data.type != CartonActionEnums.FireSupportType.Alarm ) return;
				if( data.state ){
						alarmOn( data.index, data.completeFunc );
				} else {
						alarmOff();
				}
		}

		void alarmOn( int index, System.Action completeFunc ){
				// The old alarm goes first and its callback is cleared, so a replaced alarm never
				// reports completion.
				alarmOff();
				alarm							= R_BulletManagerSupportCenter.In.PlayAlarm( index, transform );
				// A missing alarm, or one with isPlaying false, means no clip plays, so
				// completeFunc runs at once.
				if( alarm != null && alarm.isPlaying ){
						alarm.playOnComplete	= completeFunc;
				} else if( completeFunc != null ){
						completeFunc();
				}
		}

		void alarmOff(){
				if( alarm == null ) return;
				// The callback is cleared before Recycle, so a recycled alarm cannot call it.
				alarm.playOnComplete			= null;
				alarm.Recycle();
				alarm							= null;
		}
}
