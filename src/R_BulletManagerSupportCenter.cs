/*
 * Scene-wide helper that owns pooled alarm and reflect-line prefabs. Awake loads both assets and
 * pre-fills their pools. PlayAlarm spawns alarms attached to a given transform, and
 * MakeReflectLine spawns reflect lines and remembers the most recent ones so Stop can finish them
 * together.
 */
using UnityEngine;
using System.Collections.Generic;

public class R_BulletManagerSupportCenter : MonoBehaviour {

		private static R_BulletManagerSupportCenter instance;

		private Transform 				_transform 					= null;

		private	BulletManagerAlarm		alarmPrefab					= null;

		private R_BulletReflectLine		reflectLinePrefab			= null;

		private	Queue<R_BulletReflectLine>	reflectLineQueue		= null;

		public static R_BulletManagerSupportCenter In{
				get{ 
						if( instance == null ){
								// The search runs only while nothing is cached, so with no
								// instance in the scene this returns null and searches again on
								// the next call.
								instance				= FindObjectOfType( typeof( R_BulletManagerSupportCenter ) ) as R_BulletManagerSupportCenter;
						}
						return instance; }
		}

		void Awake () {
				_transform									= transform;
				LoadPrefab();
				pooling();
				reflectLineQueue							= new Queue<R_BulletReflectLine>();
		}

		void LoadPrefab(){
				alarmPrefab									= ManagedAssetManager.getAsset( ManagedAssetNames.BulletAlarm, typeof( BulletManagerAlarm ) ) as BulletManagerAlarm;
				reflectLinePrefab							= ManagedAssetManager.getAsset( ManagedAssetNames.BulletReflectLine, typeof( R_BulletReflectLine ) ) as R_BulletReflectLine;
		}

		void pooling(){
				if( alarmPrefab != null ){
						alarmPrefab.Pooling( 15 );
				}
				if( reflectLinePrefab != null ){
						reflectLinePrefab.Pooling( 4 );
				}
		}

		public BulletManagerAlarm PlayAlarm( int index, Transform _refTransform ){
				return makeAlarm( index, _refTransform );
		}

		BulletManagerAlarm makeAlarm( int index, Transform _refTransform ){
				// The alarm is placed at the reference position and then parented to it, so it
				// follows that transform afterwards.
				BulletManagerAlarm _alarm									= alarmPrefab.Spawn( _refTransform.position );
				if( _alarm ){
						_alarm.transform.parent								= _refTransform;
						_alarm.PlayOn( index );
						return _alarm;
				} else return _alarm;
		}

		public void MakeReflectLine( ReflectDir dir, Vector3 pos ){
				R_BulletReflectLine reflectLine			= reflectLinePrefab.Spawn();
				if( reflectLine ){
						reflectLine.makeReflect( dir, pos );
						reflectLine.transform.parent		= _transform;
						// At most five lines stay tracked: when five are held, the oldest is only
						// dropped from the queue, not stopped, before the new one goes in.
						if( 4 < reflectLineQueue.Count ){
								reflectLineQueue.Dequeue();
						}
						reflectLineQueue.Enqueue( reflectLine );
				}
		}

		public void Stop(){
				while( 0 < reflectLineQueue.Count ){
						R_BulletReflectLine _reflectLine		= reflectLineQueue.Dequeue();
						// Stop empties the queue, skipping lines that are no longer active, such
						// as ones already recycled.
						if( _reflectLine.gameObject.activeSelf ){
							_reflectLine.Stop();
						}
				}
		}
}
