// Stand-in for Unity's ScriptableObject: CreateInstance by class name.
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Unknown names throw here; Unity returns null instead.
	/// </summary>
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(string className)
		{
			var o = (ScriptableObject)Activator.CreateInstance(FindType(className));
			o.name = className;
			return o;
		}

		internal static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
		}
	}
}
