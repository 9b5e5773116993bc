/*
 * Finishes the action once the owner's x/y position leaves a rectangle, ignoring z. It checks on
 * entry and then on update. Until the owner is first seen inside, waitTime stays 0 and the check
 * runs every frame. After that it runs every checkInterval seconds.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
	[Tooltip("Npc Check Out of GameView")]
	public class CartonCheckOutOfGameView : FsmStateAction 
	{	
		[RequiredField]
		public FsmOwnerDefault	gameObject;
		
		[RequiredField]
		public FsmRect			rectangle;
		public FsmFloat			checkInterval;
		
		/// <summary>
		/// Cached on first lookup and kept across later entries into the state.
		/// </summary>
		Transform				ownerTransform;
	
		float					timer		= 0;
		float					waitTime	= 0;

		public override void Reset()
		{
			gameObject	= null;
			rectangle	= new FsmRect{ UseVariable = true };
			timer		= 0.0f;
			waitTime	= 0.0f;
		}
		
		public override void OnEnter()
		{
			DoCheckOutOfGameView();
		}
	
		public override void OnUpdate()
		{
			if( DoWaitCheckIntervalTime() )
			{ DoCheckOutOfGameView(); }
		}
		
		bool DoWaitCheckIntervalTime()
		{
			timer += Time.deltaTime;
			
			// Example: with checkInterval 0.5, a check runs once timer reaches 0.5, and the timer
			// then restarts from zero.
			if( timer < waitTime )
			{ return false; }
			timer = 0.0f;
			
			return true;
		}

		void DoCheckOutOfGameView()
		{
			if( ownerTransform == null )
			{
				GameObject	owner = Fsm.GetOwnerDefaultTarget( gameObject );
				// With no owner the check returns without finishing, so it is retried on the next
				// allowed update.
				if( owner == null )
				{ return; }
				
				ownerTransform = owner.transform;
			}
	
			if( rectangle.IsNone )
			{ return; }
	
			bool isInView = rectangle.Value.Contains( new Vector3( ownerTransform.position.x, ownerTransform.position.y ) );
			
			// Staying inside only re-arms the interval. Leaving the rectangle is the only way this
			// action finishes.
			if( isInView == true )
			{ waitTime = checkInterval.Value; }
			else
			{ Finish(); }
		}
	}
}
