/*
 * Makes a set of renderers flash on and off while a PlayMaker state runs, then leaves them all in
 * one chosen visibility and finishes the action. OnEnter collects the renderers of the assigned
 * objects and resets both timers. Each OnUpdate first toggles the renderers on the blink timer,
 * then checks the total-time timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("CARTON")]
	[Tooltip("Npc Blink Object")]
	public class CartonBlinkObject : FsmStateAction 
	{
		public FsmGameObject[]	applyObjects;
		public FsmFloat		applyTime;
		public FsmBool		finishStateEnable;
		
		private float		finishTimer		= 0.0f;
		
		/// <summary>
		/// The blink period is fixed here and not exposed to the FSM.
		/// </summary>
		private float		blinkInterval	= 0.2f;
		private float		blinkTimer		= 0.0f;
		List<Renderer>		rendererList;
		
		public override void OnEnter()
		{
			finishTimer = 0.0f;
			blinkTimer = 0.0f;

			if( rendererList == null )
			{ rendererList = new List<Renderer>(); }
			rendererList.Clear();
			
			for( int i=0; i<applyObjects.Length; ++i )
			{
				// Null entries and objects without a renderer are skipped, so the list can be
				// shorter than applyObjects or empty.
				if( applyObjects[i].Value == null || applyObjects[i].Value.renderer == null )
				{ continue; }
				
				Renderer objectRenderer = applyObjects[i].Value.renderer;
				rendererList.Add( objectRenderer );
			}
		}
		
		public override void Reset()
		{
			applyObjects		= null;
			applyTime			= null;
			finishStateEnable	= false;
			
			finishTimer			= 0.0f;
			
			blinkTimer			= 0.0f;
			rendererList		= null;
		}
		
		public override void OnUpdate()
		{
			DoBlinkUpdate();
			
			CheckBlinkFinish();
		}
		
		void DoBlinkUpdate()
		{
			blinkTimer += Time.deltaTime;
			// With a deltaTime of 0.016, the toggle happens on the 13th frame (0.208 s). The timer
			// then goes back to zero, so the overshoot is dropped and not carried into the next
			// period.
			if( blinkInterval <= blinkTimer )
			{
				blinkTimer = 0.0f;
				
				for( int i=0; i<rendererList.Count; ++i )
				{ rendererList[i].enabled = !rendererList[i].enabled; }
			}
		}

		void CheckBlinkFinish()
		{
			finishTimer += Time.deltaTime;
			// On the finishing frame every renderer is forced to finishStateEnable, whatever the
			// blink phase was.
			if( applyTime.Value <= finishTimer )
			{
				for( int i=0; i<rendererList.Count; ++i )
				{ rendererList[i].enabled = finishStateEnable.Value; }

				Finish();
			}
		}
	}
}
