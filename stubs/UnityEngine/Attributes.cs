// Stand-in for Unity's script attributes (SerializeField, HideInInspector, RequireComponent (added by AddComponent), ExecuteInEditMode, TypeInferenceRule).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	/// <summary>
	/// Takes one type only; Unity's RequireComponent also has two- and three-type constructors.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public Type type; public RequireComponent(Type type) { this.type = type; } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngineInternal
{
	public enum TypeInferenceRules { TypeReferencedBySecondArgument }
	[AttributeUsage(AttributeTargets.Method)] public sealed class TypeInferenceRuleAttribute : Attribute { public TypeInferenceRuleAttribute(TypeInferenceRules rule) { } }
}
