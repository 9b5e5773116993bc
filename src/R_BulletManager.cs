/*
 * Queues NPC fire requests and plays them one at a time. reservationFire stamps any pending
 * acceleration onto a request and enqueues it. Update starts the next request only when none is in
 * flight, and fire routes its payload to a pattern component chosen by the data's runtime type.
 * That component reports back through CompleteFire, which runs the request's callback and frees
 * the slot for the next one. A registry of live bullets, keyed by an increasing number, lets
 * allBulletExplosion order every registered bullet to explode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class R_BulletManager : MonoBehaviour {

		private bool					init 							= false;
		/// <summary>
		/// Live bullets keyed by the number registBullet returned; created on the first
		/// registration.
		/// </summary>
		private Dictionary<int, R_Bullet> bulletInstanceList 			= null;
		/// <summary>
		/// Next key to hand out; it only grows until OnEnable or OnDisable clears the registry and
		/// resets it to zero.
		/// </summary>
		private int						bulletInstanceNum 				= 0;

		/// <summary>
		/// Pattern components, each filled the first time fire sees its data type and reused
		/// afterwards.
		/// </summary>
		private R_NpcBullet_Nway		nwayComponent					= null;
		private R_NpcBullet_Circle		cicleComponent					= null;
		private R_NpcBullet_Scatter		scatterComponent				= null;
		private R_NpcBullet_Homing		homingComponent					= null;
		private R_NpcBullet_Beam		beamComponent					= null;

		private Queue<NpcFireData>		fireDatas						= null;
		/// <summary>
		/// Request now firing; while it is non-null, Update starts nothing new.
		/// </summary>
		private NpcFireData				currentFireData					= null;

		private Transform				_transform						= null;
		/// <summary>
		/// NPC root given through setRootTransform; while it is null the safety lock never engages.
		/// </summary>
		private Transform				_npcTransform					= null;
		
		/// <summary>
		/// Components that fire adds while this is true get PlayerPosYCheckOn at creation.
		/// </summary>
		public  bool					playerPosYCheck					= false;

        /// <summary>
        /// Acceleration waiting to be stamped onto queued requests by applyAccelation.
        /// </summary>
        private AccelData Acceleration                                  = null;

		/// <summary>
		/// Bullet keys restart at zero on every enable, but the fire queue is created once and not
		/// cleared, so requests queued before a disable are still there afterwards.
		/// </summary>
		void OnEnable(){
				if( init == false ){
				    init = true;
						_transform	= transform;
				}
				if( bulletInstanceList != null ){
						bulletInstanceList.Clear();
						bulletInstanceNum	= 0;
				}
				if( fireDatas == null ){
					fireDatas			= new Queue<NpcFireData>();
				}
		}
		
		void OnDisable(){
				if( bulletInstanceList != null ){
						bulletInstanceList.Clear();
						bulletInstanceNum	= 0;
				}
		}

		public void setRootTransform( Transform rootTransform ){
				_npcTransform	= rootTransform;
		}

		void Update(){
				// With three requests queued, the second is dequeued on the first frame after
				// CompleteFire has cleared currentFireData for the first, and so on.
				if( currentFireData == null && 0 < fireDatas.Count ){
					currentFireData		= fireDatas.Dequeue ();
					fire( currentFireData.data );
				}
		}

		public void reservationFire( NpcFireData data ){
			if( data == null ) return;
			// Acceleration is stamped at enqueue time, so a later setAccelData does not change
			// requests already waiting; data.data must be non-null whenever an acceleration is
			// pending.
			applyAccelation( data );
			fireDatas.Enqueue( data );
		}    

		bool safetyDeviceLock(){
			// With no root transform the answer is always unlocked; otherwise the decision is made
			// from the root's Y position.
			if( _npcTransform == null ) return false;
			return CartonUnityHelper.safetyDeviceLock( _npcTransform.position.y );
		}

		public void fire( R_BulletBaseData data ){
			// When locked, the request is finished at once, so its callback still runs and the
			// queue moves on without firing.
			if( safetyDeviceLock() ){
				CompleteFire();
				return;
			}
			if( data is R_BulletNWayData ){
					if( nwayComponent == null ){
							// An existing component on the GameObject is reused before one is
							// added; PlayerPosYCheckOn is applied only to added ones, while the
							// completion callback is wired in both cases, once per cache fill.
							nwayComponent				= this.gameObject.GetComponent<R_NpcBullet_Nway> ();
							if( nwayComponent == null ){
									nwayComponent			= this.gameObject.AddComponent<R_NpcBullet_Nway> ();
									if( playerPosYCheck ) nwayComponent.PlayerPosYCheckOn();
							}
						nwayComponent.setFireCompleteChecker( CompleteFire );
					}
					nwayComponent.Load( ( R_BulletNWayData )data );
			}
			if( data is R_BulletCircleData ){
					if( cicleComponent == null ){
						cicleComponent				= this.gameObject.GetComponent<R_NpcBullet_Circle> ();
						if( cicleComponent == null ){
							cicleComponent			= this.gameObject.AddComponent<R_NpcBullet_Circle> ();
							if( playerPosYCheck ) cicleComponent.PlayerPosYCheckOn();
						}
						cicleComponent.setFireCompleteChecker( CompleteFire );
					}
					cicleComponent.Load( ( R_BulletCircleData )data );
			}
			if( data is R_BulletScatterData ){
					if( scatterComponent == null ){
						scatterComponent				= this.gameObject.GetComponent<R_NpcBullet_Scatter> ();
						if( scatterComponent == null ){
							scatterComponent			= this.gameObject.AddComponent<R_NpcBullet_Scatter> ();
							if( playerPosYCheck ) scatterComponent.PlayerPosYCheckOn();
						}
						scatterComponent.setFireCompleteChecker( CompleteFire );
					}
					scatterComponent.Load( ( R_BulletScatterData )data );
			}
			if( data is R_BulletHomingData ){
					if( homingComponent == null ){
						homingComponent				= this.gameObject.GetComponent<R_NpcBullet_Homing> ();
						if( homingComponent == null ){
							homingComponent			= this.gameObject.AddComponent<R_NpcBullet_Homing> ();
							if( playerPosYCheck ) homingComponent.PlayerPosYCheckOn();
						}
						homingComponent.setFireCompleteChecker( CompleteFire );
					}
					homingComponent.Load( ( R_BulletHomingData )data );
			}
			if( data is R_BulletBeamData ){
					if( beamComponent == null ){
						beamComponent				= this.gameObject.GetComponent<R_NpcBullet_Beam> ();
						if( beamComponent == null ){
							beamComponent			= this.gameObject.AddComponent<R_NpcBullet_Beam> ();
							if( playerPosYCheck ) beamComponent.PlayerPosYCheckOn();
						}
						beamComponent.setFireCompleteChecker( CompleteFire );
					}
					beamComponent.Load( ( R_BulletBeamData )data );
			}
		}

		/// <summary>
		/// BulltetObjectをregistしておいて管理する
		/// </summary>
		public int registBullet( R_Bullet _bulletIns ){
				if( bulletInstanceList == null ) bulletInstanceList = new Dictionary<int, R_Bullet>();
				// The key is the number of registrations since the last reset, e.g. the first
				// three bullets get 0, 1 and 2; the caller passes it back to removeBullet.
				int result = bulletInstanceNum;
				bulletInstanceList.Add( result, _bulletIns );
				bulletInstanceNum++;
				return result;
		}
		
		public void removeBullet( int bulletNum ){
				if( bulletInstanceList == null || bulletInstanceList.Count == 0 ) return;
				// Negative keys are ignored, and removing a key that is not present leaves the
				// registry unchanged.
				if( bulletNum < 0 ) return;
				bulletInstanceList.Remove( bulletNum );			
		}

		void CompleteFire(){
			// The callback runs before the slot is cleared, so a callback that reserves another
			// fire only enqueues it and Update starts it next frame.
			if( currentFireData != null && currentFireData.completeFunc != null ) currentFireData.completeFunc();
			currentFireData		= null;
		}

		/// <summary>
		/// 発射して、画面上にある弾を全て消す
		/// </summary>
		public void allBulletExplosion( bool doubleMode, out int explosionCount ){
				explosionCount	= 0;
				if( bulletInstanceList == null || bulletInstanceList.Count == 0 ) return;
				// まず、bulletのshape構造を持つフォーマット型でrecycle関数から、bulletmanagerのremoveが呼ばれるため、ここではそのkeyを抜き出しておいて、
				// 新たにループを回して、直接recycleするようにする
				Dictionary<int, R_Bullet>.KeyCollection keys = bulletInstanceList.Keys;
				List<int> idList = new List<int> ();
				foreach( int keyID in keys ){
						idList.Add( keyID );
				}
				R_Bullet _bulletIns = null;
				// Keys removed while an earlier bullet explodes fail TryGetValue and are skipped,
				// so with keys 0, 2 and 5 all still present the count ends at 3 and the score is
				// bumped three times.
				for( int i = 0; i < idList.Count; i++ ){
						_bulletIns	= null;
						bulletInstanceList.TryGetValue( idList[i], out _bulletIns );
						if( _bulletIns != null ){
								_bulletIns.explosionOrder( doubleMode );
								ScoreManager.AddRemoveBullet();
								explosionCount++;
						}
				}
				idList.Clear();
				idList	= null;
		}

		public void StopOrder (){

				// Forwards StopOrder to whichever of the nway, circle and scatter components
				// already exist.
				if( nwayComponent != null ) nwayComponent.StopOrder();
				if( cicleComponent != null ) cicleComponent.StopOrder();
				if( scatterComponent != null ) scatterComponent.StopOrder();

		}

		public void setPlayerPosYCheck( bool state ){
			playerPosYCheck	= state;
			// Turning the flag on reaches both existing and later-added components; turning it off
			// only clears the flag.
			if( !state ) return;
			if( nwayComponent != null ) nwayComponent.PlayerPosYCheckOn();
			if( cicleComponent != null ) cicleComponent.PlayerPosYCheckOn();
			if( scatterComponent != null ) scatterComponent.PlayerPosYCheckOn();
			if( homingComponent != null ) homingComponent.PlayerPosYCheckOn();
			if( beamComponent != null ) beamComponent.PlayerPosYCheckOn();
		}

        public void setAccelData( AccelData data )
        {
            Acceleration        = data;
        }

        void applyAccelation( NpcFireData data )
        {
            if( Acceleration != null )
            {
                data.data.Acceleration          = Acceleration;
                // A OneBullet acceleration is spent on the next reserved request, e.g. after
                // setAccelData(a) two reservations leave only the first with a; other apply types
                // keep stamping every later request.
                if( Acceleration.applyType == CartonActionEnums.ApplyTimeType.OneBullet ) Acceleration      = null; 
            }
        }
}
