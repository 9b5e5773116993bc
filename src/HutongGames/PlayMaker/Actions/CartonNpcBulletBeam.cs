/*
 * Defines the PlayMaker state actions that drive NPC bullet patterns and NPC behaviour. The fire
 * actions copy their inspector settings into a pattern-specific bullet data object and queue it on
 * every listed R_BulletManager. They finish at once, or, when endCheck is set, when a manager
 * calls back through fireComplete. Most other actions pass a single command to an NPC's
 * R_NpcStatus, a singleton manager or the owner's DOTween tweens, and finish in the same OnEnter.
 * CartonNpcFireRefeat counts down a stored repeat count, and CartonNpcHoming steers its owner
 * toward the Player-tagged object each frame until a give-up rule makes it fly straight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

/// <summary>
/// Request record passed to R_BulletManager.reservationFire. It holds the fire style, the pattern
/// data, and a callback that the fire actions set only when endCheck is on.
/// </summary>
[Serializable]
public class NpcFireData
{
	public CartonActionEnums.FireStyle style;
	public R_BulletBaseData data;
	public System.Action completeFunc;
	public NpcFireData()
	{
	}

	/// <summary>
	/// Puts the record back to a Once style with no data and no callback.
	/// </summary>
	public void Clear ()
	{
		this.style = CartonActionEnums.FireStyle.Once;
		this.data = null;
		this.completeFunc = null;
	}
}

/// <summary>
/// Request passed to R_BulletManagerSupport.inputEvent. CartonNpcBulletSwitchOnOff fills it with an
/// Alarm type, an on/off state, an image index and, for the last manager only, a completion
/// callback.
/// </summary>
[Serializable]
public struct NpcFireSupportData
{
	public CartonActionEnums.FireSupportType type;
	public bool state;
	public int index;	
	public System.Action completeFunc;
	public void Clear ()
	{
		this.type = CartonActionEnums.FireSupportType.None;
		this.state = false;
		// Clear sets -1, but a struct made with new starts with index 0, so the two ways of
		// creating a value differ here.
		this.index = -1;
		this.completeFunc = null;
	}
}

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Shared inspector fields and helpers for the bullet-pattern actions. It has no OnEnter of its
	/// own, so each subclass decides when to fire and when to finish.
	/// </summary>
	[Tooltip ("Carton Npc Bullet base action - DON'T USE IT!")]
	public class CartonNpcBulletBase : FsmStateAction
	{
		/// <summary>
		/// Each entry is expected to hold an R_BulletManager, because DoFire casts it with as and
		/// calls it directly. ErrorCheck, where a subclass defines it, reports the first index that
		/// is null or of another type.
		/// </summary>
		public FsmObject[] bulletMgrs;
		public CartonActionEnums.FireStyle style;
		public NpcBulletColor bulletColor;
		public NpcBulletSize bulletSize;
		public NpcBulletNames bulletName;
		public FsmInt bulletCount;
		public FsmFloat bulletSpeed;

		public FsmFloat DoubleBulletSpeed;

		/// <summary>
		/// These repeat settings are copied as they are into a new R_RefeatSupport by
		/// defaultDataCopy.
		/// </summary>
		public FsmInt refeatCount;
		public FsmFloat refeatAddSpeed;
		public FsmFloat refeatInterval;
		public FsmFloat refeatRotateAngle;
		public NpcBulletRotateLoopType refeatRotateLoopType;
		/// <summary>
		/// When true, the fire actions stay running and end only through fireComplete. When false,
		/// they finish right after queuing the fire.
		/// </summary>
		public FsmBool endCheck;

		public override void Reset ()
		{ 
			this.bulletMgrs = new FsmObject[0];
			this.style = CartonActionEnums.FireStyle.Once;
			this.bulletColor = NpcBulletColor.Blue;
			this.bulletSize = NpcBulletSize.M;
			this.bulletName = NpcBulletNames.Circle;
			this.bulletCount = 0;
			this.bulletSpeed = 0.0f;
			this.DoubleBulletSpeed = 0f;
			this.refeatCount = 0;
			this.refeatInterval = 0;
			this.refeatRotateAngle = 0f;
			refeatRotateLoopType = NpcBulletRotateLoopType.Restart;
			this.endCheck = false;
		}

		/// <summary>
		/// Fills the fields every pattern shares before the subclass adds its own. FSM values are
		/// read once here, so later changes to the variables do not reach data already queued.
		/// </summary>
		public void defaultDataCopy (R_BulletBaseData data)
		{
			data.bulletColor = this.bulletColor;
			data.bulletSize = this.bulletSize;
			data.bulletName = this.bulletName;

			// The three Double names override the chosen size with L2. For example, bulletName
			// DoubleNway with bulletSize M is sent as L2.
			if (data.bulletName == NpcBulletNames.DoubleNormal ||
			   data.bulletName == NpcBulletNames.DoubleNway||
			   data.bulletName == NpcBulletNames.DoubleCircle)
			{
				data.bulletSize = NpcBulletSize.L2;
			}

			data.bulletCount = this.bulletCount.Value;
			data.bulletSpeed = this.bulletSpeed.Value;
			data.doubleBulletSpeed = this.DoubleBulletSpeed.Value;
			// A new R_RefeatSupport is made on every call, so each fire request carries its own
			// repeat settings.
			data._refeatSupport = new R_RefeatSupport ();
			data._refeatSupport.Count = refeatCount.Value;
			data._refeatSupport.AddSpeed = refeatAddSpeed.Value;
			data._refeatSupport.Interval = refeatInterval.Value;
			data._refeatSupport.rotateAngle = refeatRotateAngle.Value;
			data._refeatSupport.refeatRotateLoopType = refeatRotateLoopType;

			// Stores the name of the state that queued the fire inside the data.
			data.fsmStateName = this.State.Name;
		}

		/// <summary>
		/// Given to managers as completeFunc. It finishes only while endCheck is still true, and
		/// when several managers hold it, the first one to call back finishes the action.
		/// </summary>
		protected void fireComplete ()
		{
			if (this.endCheck.Value)
			{
				this.Finish ();
			}
		}
	}


//
//	------------------------------------------------------------------------------------
//	[ Beam ]
//	------------------------------------------------------------------------------------
//
	[ActionCategory("CARTON")]	
	public class CartonNpcBulletBeam : CartonNpcBulletBase
	{
		public DIRECTION_STYLE directionStyle;
		public FsmVector3 directionPosition;
		[Tooltip ("direction Position 과 direction Angle 둘 중 하나를 선택한다.")]
		public FsmInt directionAngle;
		public FsmInt bulletIntervalAngle;
		/// <summary>
		/// Only the Beam data carries a damage value.
		/// </summary>
		public FsmFloat bulletDamage;

		public override void Reset ()
		{
			base.Reset ();
			bulletDamage = null;

			this.directionStyle = DIRECTION_STYLE.NORMAL;
			this.directionPosition = new FsmVector3 ();
			// With UseVariable set, directionPosition defaults to reading an FSM variable rather
			// than a literal vector.
			this.directionPosition.UseVariable = true;

			this.bulletIntervalAngle = 0;
		}

		/// <summary>
		/// Fires on entering the state. With endCheck off, the action finishes in the same frame;
		/// otherwise it stays active until a manager calls fireComplete.
		/// </summary>
		public override void OnEnter ()
		{
			DoFire ();
			if (this.endCheck.Value == false)
			{
				this.Finish ();
			}
		}
			
		private void DoFire ()
		{
			// One data object is built, and the same instance goes into every manager's
			// NpcFireData, so all managers share it. Only the NpcFireData wrapper is new for each
			// manager.
			R_BulletBeamData data = new R_BulletBeamData ();
			this.defaultDataCopy (data);

			data.bulletDamage = this.bulletDamage.Value;

			data.directionStyle = this.directionStyle;
			data.directionPosition = this.directionPosition.Value;
			data.directionAngle = this.directionAngle.Value;
			data.bulletIntervalAngle = this.bulletIntervalAngle.Value;

			for (int i = 0 ; i < this.bulletMgrs.Length; i++)
			{
				NpcFireData fireData = new NpcFireData ();
				fireData.style = this.style;
				fireData.data = data;

				// The callback is attached only when endCheck is on, which matches OnEnter: with
				// endCheck off, OnEnter finishes the action itself right after DoFire.
				if (this.endCheck.Value)
				{
					fireData.completeFunc = this.fireComplete;
				}

				// The as cast gives null for a value of another type; ErrorCheck is where that
				// case is reported.
				R_BulletManager mgr = this.bulletMgrs[i].Value as R_BulletManager;
				mgr.reservationFire (fireData);
			}
		}

		/// <summary>
		/// Stops at the first problem: an empty list first, then, for each index, a null value or
		/// one that is not an R_BulletManager. For example, a list whose entry 1 is null returns "1
		/// bullet manager is null". string.Empty means every entry passed.
		/// </summary>
		public override string ErrorCheck()
		{
			if (bulletMgrs.Length == 0)
			{
				return "bullet Manager not settings";
			}

			for (int i = 0 ; i < bulletMgrs.Length; i ++)
			{
				if (bulletMgrs[i].Value == null)
				{
					return i + " bullet manager is null";
				}

				else if ((bulletMgrs[i].Value as R_BulletManager) == null)
				{
					return i + " bullet manager is not contain R_BulletManager";
				}
			}
			return string.Empty;
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ Circle ]
//	------------------------------------------------------------------------------------
//
	[ActionCategory("CARTON")]
	[Tooltip ("Npc BulletManager Circle Fire")]
	public class CartonNpcBulletCircle : CartonNpcBulletBase
	{
		public CIRCLE_STYLE circlePattern;
		public FsmInt directionAngle;

		public override void Reset ()
		{
			base.Reset ();
			this.circlePattern = CIRCLE_STYLE.ODD_PATTERN;
		}

		public override void OnEnter ()
		{
			DoFire ();
			if (this.endCheck.Value == false)
			{
				this.Finish ();
			}
		}

		/// <summary>
		/// Same queuing as the Beam action, with the circle pattern and the direction angle as the
		/// pattern-specific fields. This class defines no ErrorCheck of its own.
		/// </summary>
		private void DoFire ()
		{
			R_BulletCircleData data = new R_BulletCircleData ();
			this.defaultDataCopy (data);
			data.circle_pattern = this.circlePattern;
			data.directionAngle = this.directionAngle.Value;

			for (int i = 0 ; i < this.bulletMgrs.Length; i++)
			{
				NpcFireData fireData = new NpcFireData ();
				fireData.style = this.style;
				fireData.data = data;
				if (this.endCheck.Value)
				{
					fireData.completeFunc = this.fireComplete;
				}
				R_BulletManager mgr = this.bulletMgrs[i].Value as R_BulletManager;
				mgr.reservationFire (fireData);
			}
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ AllExplosion ]
//	------------------------------------------------------------------------------------
//
	[ActionCategory("CARTON")]
	[Tooltip ("Npc All Bullet Explosion")]
	public class CartonNpcBulletExplosion : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;

		public override void Reset ()
		{
			this.gameObject = null;
		}

		public override void OnEnter ()
		{
			DoAllBulletExplosion ();
			this.Finish ();
		}
		/// <summary>
		/// Resolves the owner-default target, which is the FSM's own object or a chosen one. A
		/// missing object returns quietly; the R_NpcStatus component is expected to be present, and
		/// ErrorCheck reports it when it is not.
		/// </summary>
		private void DoAllBulletExplosion ()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget (this.gameObject);
			if (go == null)
			{
				return ;
			}
			R_NpcStatus status = go.GetComponent <R_NpcStatus> ();
			// The false argument is forwarded to R_NpcStatus, which decides what it selects.
			status.allBulletExplosion (false);
		}
		/// <summary>
		/// Resolves the same target as the runtime path and reports a missing object or a missing
		/// R_NpcStatus. string.Empty means both were found.
		/// </summary>
		public override string ErrorCheck()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget (this.gameObject);
			if (go == null)
			{
				return "not found GameObject";
			}
			R_NpcStatus status = go.GetComponent <R_NpcStatus> ();
			if (status == null)
			{
				return "not found R_NpcStatus Component";
			}

			return string.Empty;
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ Homing ]
//	------------------------------------------------------------------------------------
//
	[ActionCategory("CARTON")]	
	public class CartonNpcBulletHoming : CartonNpcBulletBase
	{
		/// <summary>
		/// Both values are only forwarded into R_BulletHomingData here; CartonNpcHoming has its own
		/// field of the same name, which it reads as a fraction of a full turn.
		/// </summary>
		public FsmFloat HomingAngle;
		public FsmFloat giveUpTime;

		public override void Reset ()
		{
			base.Reset ();
			this.giveUpTime = null;
		}

		public override void OnEnter ()
		{
			DoFire ();
			if (this.endCheck.Value == false)
			{
				this.Finish ();
			}
		}

		private void DoFire ()
		{
			// Builds one shared data object and queues it on each manager, exactly as Beam does,
			// with the two homing fields added.
			R_BulletHomingData data = new R_BulletHomingData ();
			this.defaultDataCopy (data);

			data.homingAngle = this.HomingAngle.Value;
			data.giveUpTime = this.giveUpTime.Value;

			for (int i = 0 ; i < this.bulletMgrs.Length; i++)
			{
				NpcFireData fireData = new NpcFireData ();
				fireData.style = this.style;
				fireData.data = data;
				if (this.endCheck.Value)
				{
					fireData.completeFunc = this.fireComplete;
				}
				R_BulletManager mgr = this.bulletMgrs[i].Value as R_BulletManager;
				mgr.reservationFire (fireData);
			}
		}

		public override string ErrorCheck()
		{
			if (bulletMgrs.Length == 0)
			{
				return "bullet Manager not settings";
			}

			for (int i = 0 ; i < bulletMgrs.Length; i ++)
			{
				if (bulletMgrs[i].Value == null)
				{
					return i + " bullet manager is null";
				}

				else if ((bulletMgrs[i].Value as R_BulletManager) == null)
				{
					return i + " bullet manager is not contain R_BulletManager";
				}
			}
			return string.Empty;
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ Nway ]
//	------------------------------------------------------------------------------------
//
	[ActionCategory("CARTON")]
	[Tooltip ("Npc BulletManager Nway Fire")]
	public class CartonNpcBulletNway : CartonNpcBulletBase
	{
		public DIRECTION_STYLE directionStyle;
		public FsmVector3 directionPosition;
		[Tooltip ("direction Position 과 direction Angle 둘 중 하나를 선택한다.")]
		public FsmInt directionAngle;
		public FsmInt bulletIntervalAngle;

		public override void Reset ()
		{
			base.Reset ();
			this.directionStyle = DIRECTION_STYLE.NORMAL;
			this.directionPosition = new FsmVector3 ();
			this.directionPosition.UseVariable = true;

			this.bulletIntervalAngle = 0;
		}

		public override void OnEnter ()
		{
			DoFire ();
			if (this.endCheck.Value == false)
			{
				this.Finish ();
			}
		}

		private void DoFire ()
		{
			// Carries the same direction fields as Beam but no damage value.
			R_BulletNWayData data = new R_BulletNWayData ();
			this.defaultDataCopy (data);

			data.directionStyle = this.directionStyle;
			data.directionPosition = this.directionPosition.Value;
			data.directionAngle = this.directionAngle.Value;
			data.bulletIntervalAngle = this.bulletIntervalAngle.Value;

			for (int i = 0 ; i < this.bulletMgrs.Length; i++)
			{
				NpcFireData fireData = new NpcFireData ();
				fireData.style = this.style;
				fireData.data = data;
				if (this.endCheck.Value)
				{
					fireData.completeFunc = this.fireComplete;
				}
				R_BulletManager mgr = this.bulletMgrs[i].Value as R_BulletManager;
				mgr.reservationFire (fireData);
			}
		}

		public override string ErrorCheck()
		{
			if (bulletMgrs.Length == 0)
			{
				return "bullet Manager not settings";
			}

			for (int i = 0 ; i < bulletMgrs.Length; i ++)
			{
				if (bulletMgrs[i].Value == null)
				{
					return i + " bullet manager is null";
				}

				else if ((bulletMgrs[i].Value as R_BulletManager) == null)
				{
					return i + " bullet manager is not contain R_BulletManager";
				}
			}
			return string.Empty;
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ reflect line ]
//	------------------------------------------------------------------------------------
//
	[ActionCategory("CARTON")]
	[Tooltip ("Npc Make Reflect Line")]
	public class CartonNpcBulletReflectLine : FsmStateAction
	{
		public ReflectDir dir;
		public FsmVector3 makePosition;

		public override void OnEnter()
		{	
			DoMakeReflectLine ();
			this.Finish ();
		}

		private void DoMakeReflectLine ()
		{
			// Goes through the R_BulletManagerSupportCenter singleton In, so the line is made
			// without any bullet manager list. The action finishes right after the call.
			R_BulletManagerSupportCenter.In.MakeReflectLine (this.dir, this.makePosition.Value);
		}

		protected void completeChanged ()
		{
			this.Finish ();
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ Scatter ]
//	------------------------------------------------------------------------------------
//
	[ActionCategory("CARTON")]
	[Tooltip ("Npc BulletManager Scatter Fire")]
	public class CartonNpcBulletScatter : CartonNpcBulletBase
	{
		/// <summary>
		/// The only pattern-specific value Scatter adds to the shared settings.
		/// </summary>
		public FsmInt containedAngle;

		public override void Reset ()
		{
			base.Reset ();
			this.containedAngle = 0;
		}

		public override void OnEnter ()
		{
			DoFire ();
			if (this.endCheck.Value == false)
			{
				this.Finish ();
			}
		}

		private void DoFire ()
		{
			R_BulletScatterData data = new R_BulletScatterData ();
			this.defaultDataCopy (data);
			data.containedAngle = this.containedAngle.Value;

			for (int i = 0 ; i < this.bulletMgrs.Length; i++)
			{
				NpcFireData fireData = new NpcFireData ();
				fireData.style = this.style;
				fireData.data = data;
				if (this.endCheck.Value)
				{
					fireData.completeFunc = this.fireComplete;
				}
				R_BulletManager mgr = this.bulletMgrs[i].Value as R_BulletManager;
				mgr.reservationFire (fireData);
			}
		}

		public override string ErrorCheck()
		{
			if (bulletMgrs.Length == 0)
			{
				return "bullet Manager not settings";
			}

			for (int i = 0 ; i < bulletMgrs.Length; i ++)
			{
				if (bulletMgrs[i].Value == null)
				{
					return i + " bullet manager is null";
				}

				else if ((bulletMgrs[i].Value as R_BulletManager) == null)
				{
					return i + " bullet manager is not contain R_BulletManager";
				}
			}
			return string.Empty;
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ BulletMgr SwitchOnOff ]
//	------------------------------------------------------------------------------------
//
	[ActionCategory("CARTON")]
	[Tooltip ("Npc Bullet Control Swith On / Off")]
	public class CartonNpcBulletSwitchOnOff : FsmStateAction
	{
		public FsmObject[] bulletMgrs;
		public CartonActionEnums.OnOffSwitch state;
		public CartonActionEnums.FireSupportImageType imageType;

		public override void Reset ()
		{
			base.Reset ();
			this.bulletMgrs = new FsmObject[0];
			this.state = CartonActionEnums.OnOffSwitch.OFF;
		}

		/// <summary>
		/// OFF finishes at once. ON leaves the action running until the last manager's support
		/// component calls completeChanged.
		/// </summary>
		public override void OnEnter ()
		{
			DoChangeSwitch ();

			if (this.state == CartonActionEnums.OnOffSwitch.OFF)
			{
				this.Finish ();
			}
		}

		private void DoChangeSwitch ()
		{
			for (int i = 0 ; i < this.bulletMgrs.Length; i++)
			{
				NpcFireSupportData data;
				data = new NpcFireSupportData ();
				// Every request this action sends is of type Alarm; only state, index and callback
				// vary.
				data.type = CartonActionEnums.FireSupportType.Alarm;
				if (this.state == CartonActionEnums.OnOffSwitch.ON)
				{
					// Only the last index gets the callback. For example, with three managers only
					// entry 2 can finish the action.
					if (i == this.bulletMgrs.Length - 1)
					{
						data.completeFunc = this.completeChanged;
					}
					data.state = true;
					// The image type's enum value becomes the index.
					data.index = (int)this.imageType;
				}
				else
				{
					// OFF leaves index at the struct default of 0 and sends no callback.
					data.state = false;
				}

				R_BulletManager mgr = this.bulletMgrs[i].Value as R_BulletManager;
				// A missing R_BulletManagerSupport is added to the manager's GameObject on first
				// use, so managers set up without one still take the event.
				R_BulletManagerSupport support = mgr.GetComponent <R_BulletManagerSupport > ();
				if (support == null)
				{
					support = mgr.gameObject.AddComponent<R_BulletManagerSupport > ();
				}
				support.inputEvent (data);
			}
		}

		protected void completeChanged ()
		{
			this.Finish ();
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ Double ]
//	------------------------------------------------------------------------------------
//		
	[ActionCategory("CARTON")]
	[Tooltip ("Npc All Bullet Explosion")]
	public class CartonNpcDoubleBulletExplosion : FsmStateAction
	{
		public override void OnEnter ()
		{
			DoAllBulletExplosion ();
			this.Finish ();
		}
		private void DoAllBulletExplosion ()
		{
			// Acts on the npcBulletPoolManager.In singleton rather than on one NPC, so the action
			// needs no target field.
			npcBulletPoolManager.In.allDoubleBulletExplosion ();
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ Refeat ]
//	------------------------------------------------------------------------------------
//	
	[ActionCategory("CARTON")]
	[Tooltip ("Npc Fire Refeat")]
	public class CartonNpcFireRefeat : FsmStateAction
	{
		/// <summary>
		/// RefeatCount is decremented in place, so the remaining count carries over to the next
		/// time this state is entered.
		/// </summary>
		public FsmInt RefeatCount;
		public FsmFloat RefeatInterval;
		public FsmEvent RefeatEvent;
		public FsmEvent FinishEvent;

		/// <summary>
		/// Set by DoCheckRefeat when a repeat remains. Until it is true, OnUpdate does nothing.
		/// </summary>
		private bool waitRefeatInterval;
		private float timer;

		public override void OnEnter ()
		{
			DoCheckRefeat ();
		}

		public override void Reset()
		{
			RefeatCount = 0;
			RefeatInterval = 0.0f;
			RefeatEvent = null;
			FinishEvent = null;
			timer = 0f;
		}

		public override void OnUpdate()
		{
			DoPassTimeRefeatInterval ();
		}

		/// <summary>
		/// Each entry uses up one repeat. With RefeatCount 2, the first entry leaves 1 and waits,
		/// the second leaves 0 and waits, and the third finds 0 and sends FinishEvent, so
		/// RefeatEvent fires twice. A negative count takes the finish path and is set to 0.
		/// </summary>
		private void DoCheckRefeat ()
		{
			if (0 < RefeatCount.Value)
			{
				RefeatCount.Value --;		
				waitRefeatInterval = true; 
				this.timer = 0f;
			}
			else
			{
				RefeatCount.Value = 0;
				this.Fsm.Event (FinishEvent);
			}
		}

		/// <summary>
		/// Adds frame time and sends RefeatEvent once the total reaches RefeatInterval; with an
		/// interval of 0 it fires on the first update. The action never calls Finish, so leaving
		/// the state depends on the events.
		/// </summary>
		private void DoPassTimeRefeatInterval ()
		{			
			if (waitRefeatInterval == false)
			{
				return ;
			}
			this.timer += Time.deltaTime;


			if (this.timer >= RefeatInterval.Value)
			{
				//0번까지는 돌려야 하기 때문에 Refeat 여기서 체크 해줌
				this.Fsm.Event (RefeatEvent);
			}
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ Homing NPC ]
//	------------------------------------------------------------------------------------
//	
	[ActionCategory("CARTON")]
	[Tooltip ("Npc Homing Mode")]
	public class CartonNpcHoming : RigidBody2dActionBase
	{
		[RequiredField]
		[CheckForComponent(typeof(Rigidbody2D))]
		public FsmOwnerDefault gameObject;
		/// <summary>
		/// Largest turn per frame, as a fraction of a full circle. DoHoming multiplies it by 2π, so
		/// 0.05 allows 18° per frame.
		/// </summary>
		public FsmFloat HomingAngle;
		/// <summary>
		/// Distance per second along _dir. It also scales the velocity used in the turn tests and
		/// in DoRotation.
		/// </summary>
		public FsmFloat HomingSpeed;

		public FsmFloat giveUpHomingDistance;		// 일정 거리만큼 멀어지면 호밍을 그만둔다.
		public FsmFloat giveUpTime;	// 일정 시간이 지나면 호밍을 그만둔다.

		[Tooltip("Event to send if all the Bool variables are True.")]
		public FsmEvent giveUpSendEvent;

		/// <summary>
		/// Time since entry, counted only while giveUpTime is positive.
		/// </summary>
		private float timer;
		private Transform ownerTransform;
		private Transform targetTransform;
		private bool isGiveUpState;
		/// <summary>
		/// Current heading in the XY plane. It starts straight down and is normalized after each
		/// homing step.
		/// </summary>
		private Vector3 _dir;

		/// <summary>
		/// The target is looked up by the Player tag on each entry. If none is found,
		/// targetTransform keeps its previous value (null after Reset), and DoHoming then returns
		/// before both turning and moving.
		/// </summary>
		public override void OnEnter()
		{
			this.timer = 0f;
			this.isGiveUpState = false;
			CacheRigidBody2d(Fsm.GetOwnerDefaultTarget(this.gameObject));
			this.ownerTransform = Fsm.GetOwnerDefaultTarget(this.gameObject).transform;

			GameObject playerGO = GameObject.FindWithTag(gameTag.Player.ToString()) ;
			if (playerGO)
			{
				this.targetTransform = playerGO.transform;		
			}

			this._dir = Vector3.down;
			// Running DoGiveUp here lets a target that is already too far away trigger give-up
			// before the first update. It also adds one frame's deltaTime to the timer.
			this.DoGiveUp ();
		}

		public override void Reset()
		{
			gameObject = null;
			HomingAngle = 0f;
			HomingSpeed = 0f;
			giveUpHomingDistance = 0f;
			giveUpTime = 0f;
			giveUpSendEvent = null;

			this.ownerTransform = null;
			this.targetTransform = null;
			this.isGiveUpState = false;
		}
		/// <summary>
		/// Give-up checks run first so a switch takes effect this frame. While homing, the velocity
		/// before and after DoHoming goes to DoRotation to turn the owner; after giving up, the
		/// owner flies straight along its last heading with no rotation. rb2d only chooses the
		/// branch, because both branches move the transform directly.
		/// </summary>
		public override void OnUpdate()
		{
			this.DoGiveUp ();
			
			this.checkOutView ();

			if (this.rb2d != null && this.isGiveUpState == false)
			{
				Vector3 prevDir = this._dir * this.HomingSpeed.Value;
				this.DoHoming ();
				Vector3 afterDir = this._dir * this.HomingSpeed.Value;
				this.DoRotation (prevDir, afterDir);
			}
			else
			{
				this.ownerTransform.position += this._dir * this.HomingSpeed.Value * Time.deltaTime;
			}
		}

		/// <summary>
		/// Two separate rules, each active only when its limit is positive: the distance to the
		/// target exceeding giveUpHomingDistance, or the elapsed time reaching giveUpTime. Once
		/// given up, later calls return at once, so the timer stops.
		/// </summary>
		private void DoGiveUp ()
		{
			if (this.isGiveUpState)
			{
				return;
			}

			if (0f < this.giveUpHomingDistance.Value && this.targetTransform != null)
			{
				// For example, a limit of 10 with the owner 12 units from the target triggers
				// give-up.
				float distance = Vector3.Distance (this.ownerTransform.position, this.targetTransform.position);
				if (this.giveUpHomingDistance.Value < distance)
				{
					this.isGiveUpState = true;
					this.Fsm.Event (this.giveUpSendEvent);
				}
			}

			if(0f < this.giveUpTime.Value)
			{
				this.timer += Time.deltaTime;

				if(this.timer >= this.giveUpTime.Value)
				{
					this.isGiveUpState = true;
					this.Fsm.Event (this.giveUpSendEvent);
				}
			}
		}

		/// <summary>
		/// Gives up when the owner leaves the box x in [-17, 17], y in [-18, 42]. For example, a
		/// position of (18, 5) triggers it.
		/// </summary>
		private void checkOutView ()
		{
			bool giveup = false;
			float _x = this.ownerTransform.position.x;
			float _y = this.ownerTransform.position.y;
			if (_x < -17f || 17f < _x)
			{
				giveup = true;
			}
			if (_y < -18f || 42f < _y)
			{
				giveup = true;
			}

			if (giveup)
			{
				this.isGiveUpState = true;
				this.Fsm.Event (this.giveUpSendEvent);
			}				
		}

		/// <summary>
		/// Turns toward the target by at most the HomingAngle limit per frame, then moves the owner
		/// one step along the new heading.
		/// </summary>
		private void DoHoming ()
		{
			if (this.targetTransform == null)
				return;

			// 오브젝트(내) 위치.
			Vector3 _ownerPos = this.ownerTransform.position;

			// 타겟(차) 위치.
			Vector3 _targetPos = this.targetTransform.position;

			// 현재 진행 방향.
			Vector3 _vel = this._dir * this.HomingSpeed.Value; 

			// 나에게서 차로 가는 방향 계산.
			Vector3 _myToCarDir = new Vector3(_targetPos.x - _ownerPos.x , _targetPos.y - _ownerPos.y );
			float _length = _myToCarDir.magnitude ;

			if (_length != 0f)
			{
				// Scaling by speed/length and then normalizing leaves only the unit direction to
				// the target. A target exactly at the owner's position gives the zero vector
				// below.
				_myToCarDir.x *= this.HomingSpeed.Value / _length ;
				_myToCarDir.y *= this.HomingSpeed.Value / _length ;	
				_myToCarDir.Normalize();
			}
			else
			{
				_myToCarDir = Vector3.zero;
			}

			// 현재 속도를 기준으로 극좌표 각(라디안)을 생성.
			float _anglePerRad = Mathf.PI * 2.0f * this.HomingAngle.Value ;
			// For example, HomingAngle 0.25 gives π/2 rad, so cos is 0 and sin is 1: a quarter
			// turn.
			float _cosValue = Mathf.Cos(_anglePerRad) ;
			float _sinValue = Mathf.Sin(_anglePerRad) ;

			// 왼쪽회전 각도 벡터.
			Vector3 _leftRotVel = Vector3.zero;
			// Standard counter-clockwise 2D rotation of the velocity by the turn limit.
			_leftRotVel.x = _cosValue * _vel.x - _sinValue * _vel.y ;
			_leftRotVel.y = _sinValue * _vel.x + _cosValue * _vel.y ;
			_leftRotVel.Normalize();

			// 과녁을 향한 방향과 진행방향의 각을 비교하여 조건에 따라 방향 전환.
			if (_vel.x * _myToCarDir.x + _vel.y * _myToCarDir.y >= _vel.x * _leftRotVel.x + _vel.y * _leftRotVel.y)
			{
				// Reached when the target lies within the turn limit. Both dot products scale the
				// same velocity, so the larger one means the smaller angle, and the heading snaps
				// straight to the target. With HomingSpeed 0 both sides are 0, so this branch is
				// taken.
				this._dir = _myToCarDir;
			}
			else
			{
				// 오른쪽회전 각도 벡터.
				Vector3 _rightRotVel = Vector3.zero;
				// The clockwise counterpart of the left rotation, by the same angle.
				_rightRotVel.x =  _cosValue * _vel.x + _sinValue * _vel.y ;
				_rightRotVel.y = -_sinValue * _vel.x + _cosValue * _vel.y ;
				_rightRotVel.Normalize();

				// 최종 방향.
				Vector3 _myToCarOffset = new Vector3(_targetPos.x - _ownerPos.x , _targetPos.y - _ownerPos.y );
				// The heading turns by exactly the limit, toward whichever side has the larger dot
				// product with the target offset.
				if (_myToCarOffset.x * _leftRotVel.x + _myToCarOffset.y * _leftRotVel.y >= _myToCarOffset.x * _rightRotVel.x + _myToCarOffset.y * _rightRotVel.y)
				{
					this._dir = _leftRotVel;
				}
				else
				{
					this._dir = _rightRotVel;
				}
			}
			// Keeps the step length at HomingSpeed whichever branch set _dir. A zero direction
			// stays zero, so an owner exactly on its target stays put.
			this._dir.Normalize() ;
			this.ownerTransform.position += this._dir * this.HomingSpeed.Value * Time.deltaTime;

		}

		/// <summary>
		/// Turns the transform by the signed angle between the two velocities: a positive 2D cross
		/// product means counter-clockwise and a negative one clockwise. For a reversal such as
		/// (1,0) to (-1,0), the cross is 0, so the owner's x sign picks the side; at x = 3 the turn
		/// is -180°.
		/// </summary>
		private void DoRotation (Vector3 prevDir, Vector3 afterDir)
		{
			Quaternion rotQ;
			rotQ = new Quaternion ();

			float angle = Vector3.Angle (prevDir, afterDir);

			float cross = prevDir.x * afterDir.y - prevDir.y * afterDir.x;
			if (cross < 0)
			{
				rotQ.eulerAngles = new Vector3 (0f, 0f, -angle);
			}
			else if (cross > 0)
			{
				rotQ.eulerAngles = new Vector3 (0f, 0f, angle);
			}
			else if (prevDir.x*afterDir.x < 0)
			{
				if (this.ownerTransform.position.x > 0f)
				{
					rotQ.eulerAngles = new Vector3 (0f, 0f, -angle); 	
				}
				else
				{
					rotQ.eulerAngles = new Vector3 (0f, 0f, angle);
				}
			}

			// Rotate adds to the current rotation, so the owner's facing follows the heading
			// change by change rather than being set absolutely.
			this.ownerTransform.Rotate (rotQ.eulerAngles);
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ Path Action ]
//	------------------------------------------------------------------------------------
//
	[Tooltip ("Npc Path Action")]
	[ActionCategory("CARTON")]
	public class CartonPathAction : FsmStateAction
	{
		public FsmOwnerDefault gameObject;
		public CartonActionEnums.pathAction action;
		private Transform ownerTransform;
		private Tween ownerTween;

		/// <summary>
		/// pause and play act on DOTween tweens whose target is the owner transform and finish at
		/// once. complete tracks the first playing tween and finishes when it completes, or at once
		/// when none is playing.
		/// </summary>
		public override void OnEnter ()
		{			
			this.ownerTransform = Fsm.GetOwnerDefaultTarget(this.gameObject).transform;

			if (action == CartonActionEnums.pathAction.pause)
			{
				DOTween.Pause (ownerTransform);
				this.Finish ();
			}
			if (action == CartonActionEnums.pathAction.play)
			{
				DOTween.Play (ownerTransform);
				this.Finish ();
			}
			if (action == CartonActionEnums.pathAction.complete)//오브젝트에 등록된 트윈 정보를 받아와  
			{
				// The true argument restricts the list to tweens that are playing.
				List<Tween> tweenList = DOTween.TweensByTarget (ownerTransform, true);
				if (tweenList == null || tweenList.Count == 0)
				{
					this.Finish ();
					return;
				}
				// Only the first tween in the list is watched; other tweens on the same target do
				// not affect when the action finishes.
				this.ownerTween = tweenList [0];
				this.DoCheckComplete ();
			}
		}

		public override void Reset ()
		{
			this.gameObject = null;
			action = CartonActionEnums.pathAction.pause;
			this.ownerTransform = null;
			this.ownerTween = null;
		}

		/// <summary>
		/// Polls each frame until the tracked tween reports that it is complete.
		/// </summary>
		public override void OnUpdate ()
		{
			this.DoCheckComplete ();
		}
			
		private void DoCheckComplete ()
		{
			if (TweenExtensions.IsComplete (this.ownerTween))
			{
				this.Finish ();
			}
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ Player PosCheck ]
//	------------------------------------------------------------------------------------
//

	[ActionCategory("CARTON")]
	[Tooltip ("Npc BulletManager Player PosY Check")]
	public class CartonPlayerPosYCheckBulletMgr : FsmStateAction
	{
		public FsmObject[] bulletMgrs;
		public CartonActionEnums.OnOffSwitch state;

		public override void Reset ()
		{
			this.bulletMgrs = new FsmObject[0];
		}

		public override void OnEnter ()
		{
			DoPlayerPosYCheck ();
			this.Finish ();
		}

		private void DoPlayerPosYCheck ()
		{				
			for (int i = 0 ; i < this.bulletMgrs.Length; i++)
			{			
				R_BulletManager mgr = this.bulletMgrs[i].Value as R_BulletManager;
				// ON maps to true and OFF to false, and the same flag goes to every listed
				// manager.
				mgr.setPlayerPosYCheck (this.state == CartonActionEnums.OnOffSwitch.ON ? true : false);
			}
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ Recycle ]
//	------------------------------------------------------------------------------------
//
	[ActionCategory("CARTON")]
	[Tooltip("Npc Recycle")]
	public class CartonRecycle : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;

		public override void Reset()
		{
			this.gameObject = null;
		}

		public override void OnEnter()
		{
			DoRecycle();
			this.Finish();
		}

		private void DoRecycle()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(this.gameObject);
			if (go == null)
				return;

			R_NpcStatus status = go.GetComponent <R_NpcStatus> ();
			// What closing does to the NPC is decided inside R_NpcStatus; the action finishes
			// right after the call.
			status.Close ();
		}

		public override string ErrorCheck()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(this.gameObject);
			if (go == null)
			{
				return "not found GameObject";
			}
			R_NpcStatus status = go.GetComponent <R_NpcStatus> ();
			if (status == null)
			{
				return "not found R_NpcStatus Component";
			}

			return string.Empty;
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ Reflect Line Stop ]
//	------------------------------------------------------------------------------------
//
	[ActionCategory("CARTON")]
	[Tooltip ("Npc Make Reflect Line Stop")]
	public class CartonReflectLineStop : FsmStateAction
	{

		public override void OnEnter()
		{	
			DoMakeReflectLine ();
			this.Finish ();
		}

		private void DoMakeReflectLine ()
		{
			// Uses the same singleton that CartonNpcBulletReflectLine uses to make lines.
			R_BulletManagerSupportCenter.In.Stop ();
		}

		protected void completeChanged ()
		{
			this.Finish ();
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ HpEvent ]
//	------------------------------------------------------------------------------------
//
	[ActionCategory("CARTON")]
	[Tooltip ("Npc Reserve Hp Percent Event")]
	public class CartonReserveHpPercent : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;
		public FsmInt hpPercent;
		public FsmEvent sendEvent;

		public override void Reset ()
		{
			this.gameObject = null;
			this.hpPercent = 0;
			this.sendEvent = null;
		}

		public override void OnEnter()
		{
			DoReserveEventHpPercent();
			this.Finish();
		}

		/// <summary>
		/// The action finishes right after registering. The event is sent later, if at all, by
		/// R_NpcStatus, which is given this action's Fsm and sendEvent.
		/// </summary>
		private void DoReserveEventHpPercent()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(this.gameObject);
			if (go == null)
				return;			

			R_NpcStatus status = go.GetComponent <R_NpcStatus>();
			status.reserveHpPercentEvent (hpPercent.Value, Fsm, sendEvent);
		}

		public override string ErrorCheck()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(this.gameObject);
			if (go == null)
			{
				return "not found GameObject";
			}
			R_NpcStatus status = go.GetComponent <R_NpcStatus> ();
			if (status == null)
			{
				return "not found R_NpcStatus Component";
			}
			return string.Empty;
		}
	}

//
//	------------------------------------------------------------------------------------
//	[ Unbreakalbe ]
//	------------------------------------------------------------------------------------
//
	[ActionCategory("CARTON")]
	[Tooltip ("Npc Set Unbrakable Mode")]
	public class CartonSetUnbreakableState : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;
		public FsmBool unbreakableState;

		public override void Reset ()
		{
			this.gameObject = null;
			this.unbreakableState = false;
		}

		public override void OnEnter ()
		{
			DoUnbrakbleState ();
			this.Finish ();
		}
		private void DoUnbrakbleState ()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget (this.gameObject);
			if (go == null)
			{
				return ;
			}
			R_NpcStatus status = go.GetComponent <R_NpcStatus> ();
			// The FsmBool's value is written once on entry and is not kept in sync afterwards.
			status.setUnbreakableState (this.unbreakableState.Value);
		}
		public override string ErrorCheck()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget (this.gameObject);
			if (go == null)
			{
				return "not found GameObject";
			}
			R_NpcStatus status = go.GetComponent <R_NpcStatus> ();
			if (status == null)
			{
				return "not found R_NpcStatus Component";
			}

			return string.Empty;
		}
	}
}
