/*
 * Pooled effect and trigger that sweeps a line along one side and reflects NPC bullets touching
 * it. makeReflect starts a coroutine that tweens a start ball along a path and then, after the
 * particle duration, an end ball along the same path. Every frame it redraws the line from its
 * anchor to the start ball. When the start ball arrives, the line hides and the loop ends. When
 * the end ball arrives, that direction's collider is turned off and the object returns to the
 * pool.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class R_BulletReflectLine : RecycleObject
{
		public LineRenderer	_lineRenderer										= null;
		public Transform	_moveLineBallStart									= null;
		public	Transform	_moveLineBallEnd									= null;
		public	ParticleSystem	_particle										= null;
		/// <summary>
		/// One collider per direction, indexed by the ReflectDir integer value like the two
		/// position arrays.
		/// </summary>
		public	BoxCollider2D[]	colliderArray									= null;
		
		private Transform	_transform											= null;
		private	bool		lineEnd												= false;
		/// <summary>
		/// moveballがどっち向いているか計算する
		/// </summary>
		private	ReflectDir	currentReflectDir									= ReflectDir.LEFT;

		private Tweener 	startTweener										= null;

		private Tweener		endTweener											= null;

		/// <summary>
		/// Indexed by (int)dir, so only ReflectDir values 0 to 3 can be used.
		/// </summary>
		private Vector3[]	ballStartPosArray									= new Vector3[]{	new Vector3( -16f, 41f ),
																							new Vector3( 16f, 41f ),
																							new Vector3( 16f, 41f ),
																							new Vector3( -16f, -16f ) };

		private	Vector3[]	ballEndPosArray										= new Vector3[]{	new Vector3( -16f, -16f ),
																							new Vector3( 16f, -16f ),
																							new Vector3( -16f, 41f ),
																							new Vector3( 16f, -16f ) };

		void Awake(){
				_transform							= transform;
				_lineRenderer.renderer.sortingLayerName			= c_gameSortingLayers.buff;
				_particle.renderer.sortingLayerName				= c_gameSortingLayers.item;
		}

		public override void Clear(){
				// Dropping the tween references on recycle makes Stop do nothing for a pooled
				// object.
				startTweener						= null;
				endTweener							= null;
		}

		public void Stop(){
				if( startTweener != null ){
					// Complete jumps each tween to its end and runs its OnComplete, so the line
					// hides and the object recycles immediately.
					startTweener.Complete();
				}
				if( endTweener != null ){
					endTweener.Complete();
				}
		}

		private Vector2 rotate(Vector3 pivotPoint,Vector3 pointToRotate,float angle) 
 		{
			Vector2 resultPoint;
			float tempx = pointToRotate.x - pivotPoint.x;
			float tempy = pointToRotate.z - pivotPoint.z;
			angle = -angle * Mathf.PI / 180;
			resultPoint = new Vector2 (                                                                               
					Mathf.Cos(angle)*tempx - Mathf.Sin(angle)*tempy + pivotPoint.x,          
					Mathf.Sin(angle)*tempx + Mathf.Cos(angle) * tempy + pivotPoint.z);          
			return resultPoint;    
		}

		public void makeReflect( ReflectDir dir, Vector3 pos ){
				_lineRenderer.transform.position		= pos;
				// The string form of StartCoroutine passes dir as the single argument.
				StartCoroutine( "rotateProc", dir );
		}
		/// <summary>
		/// 回転して移動
		/// </summary>
		IEnumerator rotateProc( ReflectDir dir ){
				currentReflectDir						= dir;
				lineEnd									= false;
				Vector3  startpos						= ballStartPosArray[(int)dir];
				Vector3 endpos							= ballEndPosArray[(int)dir];
				// SetSpeedBased turns the particle start speed into units per second, e.g. a
				// 30-unit path at speed 10 takes 3 seconds, and the end ball waits the particle
				// duration before it starts.
				float	speed							= _particle.startSpeed;
				float	duration						= _particle.duration;
				_moveLineBallStart.position				= startpos;
				startTweener							= _moveLineBallStart.DOMove( endpos, speed ).OnComplete( moveLineBallStartComplete ).SetSpeedBased();
				// Both balls start at the same point, so the span between them is the live
				// reflecting segment, growing while only the start ball moves.
				_moveLineBallEnd.position				= startpos;
				endTweener								= _moveLineBallEnd.DOMove( endpos, speed ).SetSpeedBased().SetDelay( duration ).OnComplete( moveLineBallEndComplete );
				// This direction's collider stays on until moveLineBallEndComplete turns it off.
				colliderArray[(int)dir].enabled			= true;
				_lineRenderer.gameObject.SetActive( true );
				_lineRenderer.SetPosition( 0, _lineRenderer.transform.position );
				_lineRenderer.SetPosition( 1, _moveLineBallStart.position );

				_particle.transform.position			= ballStartPosArray[(int)dir];
				if( dir == ReflectDir.LEFT || dir == ReflectDir.RIGHT ){
						_particle.transform.rotation	= new Quaternion( 0.7f, 0f, 0f, 0.7f );
				}else if( dir == ReflectDir.TOP ){
						_particle.transform.rotation	= new Quaternion( 0f, -0.7f, 0f, 0.7f );
				}else if( dir == ReflectDir.BOTTOM ){
						_particle.transform.rotation	= new Quaternion( 0.0f, 0.7f, 0.0f, 0.7f );
				}
				_particle.Play();
				// lineEnd is set only by moveLineBallStartComplete, which also runs when Stop
				// completes the tween.
				while( !lineEnd ){
						_lineRenderer.SetPosition( 1, _moveLineBallStart.position );
						yield return null;
				}
		}

		/// <summary>
		/// ボールが動き終わってからラインを消す
		/// </summary>
		void moveLineBallStartComplete(){
				lineEnd									= true;
				_lineRenderer.gameObject.SetActive( false );
		}
		/// <summary>
		/// ラインが消える
		/// </summary>
		void moveLineBallEndComplete(){
				colliderArray[(int)currentReflectDir].enabled	= false;
				this.Recycle();
		}

		/// <summary>
		/// Only NPC-tagged bullets between the two balls, on the axis the balls travel, are
		/// reflected; anything outside that span returns early.
		/// </summary>
		void OnTriggerEnter2D( Collider2D other ){
				if( other == null ) return;
				if( other.CompareTag( c_gameTag.NpcBullet ) ){
					if( currentReflectDir == ReflectDir.LEFT || currentReflectDir == ReflectDir.RIGHT ){
								// 縦に移動しているので、Y座標で判定をとる
								if( other.transform.position.y < _moveLineBallStart.position.y || _moveLineBallEnd.position.y < other.transform.position.y ) return;
					} else if( currentReflectDir == ReflectDir.TOP ){
								// 横に移動しているので、X座標で判定をとる
								if( other.transform.position.x < _moveLineBallStart.position.x || _moveLineBallEnd.position.x < other.transform.position.x ) return;
					}else if( currentReflectDir == ReflectDir.BOTTOM ){
							// For BOTTOM the bounds are taken the other way round, with the end
							// ball as the lower x bound.
							if( other.transform.position.x < _moveLineBallEnd.position.x || _moveLineBallStart.position.x < other.transform.position.x ) return;
					}
						R_Bullet bullet	= other.GetComponent<R_Bullet>();
						bullet.reflectDir( currentReflectDir );

				}
		}
}
