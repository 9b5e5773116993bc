/*
 * Finishes the action when the chosen condition is met. The options are: the owner's y at or below
 * the value, the y of a LandForm-tagged ancestor at or below the value, or elapsed time reaching
 * the value. The condition is tested once in OnEnter and again on every update, so an already-met
 * condition finishes on entry.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
	[Tooltip("Npc Action Start Check")]
	public class CartonConditionCheck : FsmStateAction 
	{	
		public FsmOwnerDefault 				gameObject;
		public CartonActionEnums.ActionCheckCondition	_ConditionType;
		public FsmFloat						_ConditionValue;
	
		Transform						ownerTransform;
		float							timer;
		Transform						landformTransform		= null;

		public override void OnEnter()
		{
			timer			= 0.0f;
			// The owner is looked up again on every entry.
			ownerTransform	= Fsm.GetOwnerDefaultTarget(gameObject).transform;
		
			DoStartCondition();
		}

		public override void Reset()
		{
			gameObject			= null;
			_ConditionType	= CartonActionEnums.ActionCheckCondition.position_Y;
			_ConditionValue	= 0;

			ownerTransform	= null;
			landformTransform	= null;
			timer				= 0.0f;
		}

		public override void OnUpdate ()
		{
			DoStartCondition();
		}

		void DoStartCondition()
		{
			if( _ConditionType == CartonActionEnums.ActionCheckCondition.position_Y )
			{
				if( ownerTransform.position.y <= _ConditionValue.Value )
				{ Finish(); return; }
			}

			if( _ConditionType == CartonActionEnums.ActionCheckCondition.landform_Position_Y )
			{
				// Looks at the parent and then the grandparent. If neither carries the LandForm
				// tag, nothing is cached and the search repeats every frame while the condition
				// never fires.
				getLandformParent();

				if( landformTransform != null && landformTransform.position.y <= _ConditionValue.Value )
				{ Finish(); return; }
			}

			if( _ConditionType == CartonActionEnums.ActionCheckCondition.time )
			{ 
				// The call from OnEnter also adds a frame's deltaTime. With a value of 1 and a
				// deltaTime of 0.02, the action finishes on the 50th call, counting the entry
				// call.
				timer += Time.deltaTime;
				if( _ConditionValue.Value <= timer ) 
				{ Finish(); return; }
			}
		}

		void getLandformParent()
		{
			// Once found, the landform is kept until Reset.
			if( landformTransform != null )
			{ return; }
			
			// Requires the owner to have a parent transform.
			if( ownerTransform.parent.CompareTag( c_gameTag.LandForm ) )
			{ landformTransform = ownerTransform.parent; }
			else
			{
				Transform parent = ownerTransform.parent;
				if( parent.parent && parent.parent.CompareTag( c_gameTag.LandForm ) )
				{ landformTransform = parent.parent; }
			}
		}
	}
}
