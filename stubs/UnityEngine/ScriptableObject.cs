// Stand-in for Unity's ScriptableObject: CreateInstance by class name.
using System;
using System.Linq;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(string className)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
			var o = (ScriptableObject)Activator.CreateInstance(type);
			o.name = className;
			return o;
		}
	}
}
