// Stand-in for PlayMaker's FSM variables (NamedVariable, FsmBool, FsmFloat, FsmInt, FsmString, FsmVector3, FsmGameObject, FsmObject, FsmRect), FsmEvent, FsmOwnerDefault and FsmVariables: values that an FSM's actions share by name.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	// A field holding a named variable shares it with the FSM; UseVariable without a name is "none".
	public abstract class NamedVariable
	{
		public string Name { get; set; }
		public bool UseVariable { get; set; }
		public bool IsNone { get { return UseVariable && string.IsNullOrEmpty(Name); } }
	}

	public class FsmBool : NamedVariable
	{
		public bool Value { get; set; }
		public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
	}

	public class FsmFloat : NamedVariable
	{
		public float Value { get; set; }
		public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
	}

	public class FsmInt : NamedVariable
	{
		public int Value { get; set; }
		public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
	}

	public class FsmString : NamedVariable { public string Value { get; set; } }
	public class FsmVector3 : NamedVariable { public Vector3 Value { get; set; } }
	public class FsmGameObject : NamedVariable { public GameObject Value { get; set; } }
	public class FsmObject : NamedVariable { public Object Value { get; set; } }
	public class FsmRect : NamedVariable { public Rect Value { get; set; } }

	public class FsmEvent
	{
		public string Name { get; private set; }
		public FsmEvent(string name) { Name = name; }
	}

	// GameObject null: the FSM's own GameObject
	public class FsmOwnerDefault
	{
		internal FsmGameObject GameObject;
	}

	public class FsmVariables
	{
		internal readonly List<NamedVariable> all = new List<NamedVariable>();

		internal NamedVariable Find(string name) { return all.Find(v => v.Name == name); }
		public FsmObject FindFsmObject(string name) { return Find(name) as FsmObject; }
	}
}
