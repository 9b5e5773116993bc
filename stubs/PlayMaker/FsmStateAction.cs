// Stand-in for PlayMaker's FsmStateAction, RigidBody2dActionBase and action attributes: an action of a state, told when the state is entered and each frame until it finishes.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmStateAction
	{
		public Fsm Fsm { get; internal set; }
		public FsmState State { get; internal set; }
		internal bool Finished;

		// the action's defaults (PlayMaker's editor calls it when the action is added; here when the template is built)
		public virtual void Reset() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		// PlayMaker's editor shows this; nothing calls it at run time
		public virtual string ErrorCheck() { return string.Empty; }

		public void Finish()
		{
			Finished = true;
			Fsm.CheckFinished(State);
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute { public ActionCategoryAttribute(string category) { } }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string text) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class CheckForComponentAttribute : Attribute { public CheckForComponentAttribute(Type type) { } }
}

namespace HutongGames.PlayMaker.Actions
{
	public abstract class RigidBody2dActionBase : FsmStateAction
	{
		protected Rigidbody2D rb2d;

		protected void CacheRigidBody2d(GameObject go) { rb2d = go.GetComponent<Rigidbody2D>(); }
	}
}
