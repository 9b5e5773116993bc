// Stand-in for Unity's prefab assets: builds a GameObject tree from the stand-in's plain prefab text, <name>.prefab.
//
// One line each; a line starting with '#' is a comment; a value with spaces goes in double quotes.
//   object <name> [active=false] [tag=<tag>] [layer=<n>]   a GameObject; indented deeper than the object line
//                                                          above it = its child. The first one is the root.
//   component <Type> [<member>=<value> ...]                a component added to the last object; <Type> is a class
//                                                          name from any loaded assembly (the game's, Stubs);
//                                                          "Transform" sets the object's own transform.
// Members are fields (public or not) or properties with a setter; values by the member's type:
//   numbers, strings, bools, enum names; vectors and colours as 1,2,3 or 1,2,3,4;
//   GameObject: path of an object of this prefab from the root ("." the root, "Body/Gun");
//   a component type: the first such component on the object at that path;
//   @<path>: Resources.Load(path, member type) (another prefab, a texture ...; for a component type, that component of
//   the prefab);
//   a plain serializable class: {<member>=<value> ...} ({} all defaults);
//   arrays and List<T>: items separated by ';'.
// Example:
//   object Player tag=Player
//     component Transform localPosition=0,-3,0
//     component pvePlayer speed=3.5 gun=Body/Gun bulletPrefab=@Prefabs/Bullet
//     object Body
//       object Gun active=false
//         component CharacterGunBase
// The root is named after the file and kept out of the scene (its scripts don't run); Object.Instantiate makes live
// copies, which, as in Unity, keep only the serialized fields (public or [SerializeField]) of the game's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Player")] // the Player builds its scenes from prefab text
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")] // and so do the tests

namespace UnityEngine
{
	static class Prefab
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static GameObject Build(string name, string text)
		{
			Dictionary<string, GameObject> paths = new Dictionary<string, GameObject>();
			List<KeyValuePair<int, GameObject>> stack = new List<KeyValuePair<int, GameObject>>();
			List<Tuple<object, string, string>> sets = new List<Tuple<object, string, string>>();
			List<GameObject> inactive = new List<GameObject>();
			GameObject root = null, go = null;
			foreach (string line in text.Split('\n'))
			{
				List<string> words = Words(line);
				if (words.Count < 2 || words[0].StartsWith("#")) continue;
				object target;
				if (words[0] == "object")
				{
					int indent = line.Length - line.TrimStart().Length;
					while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
					go = new GameObject(words[1]);
					if (root == null)
					{
						root = go;
						root.name = name;
						root.isAsset = true;
						paths["."] = go;
					}
					else
					{
						go.transform.parent = stack[stack.Count - 1].Value.transform;
						paths[string.Join("/", stack.Skip(1).Select(p => p.Value.name).Concat(new[] { go.name }))] = go;
					}
					stack.Add(new KeyValuePair<int, GameObject>(indent, go));
					target = go;
				}
				else
				{
					Type type = FindType(words[1]);
					target = type == typeof(Transform) ? go.transform : go.AddComponent(type);
				}
				foreach (string word in words.Skip(2))
				{
					int eq = word.IndexOf('=');
					string key = word.Substring(0, eq), value = word.Substring(eq + 1);
					if (target == go && key == "active")
					{
						if (value == "false") inactive.Add(go);
					}
					else
					{
						sets.Add(Tuple.Create(target, key, value));
					}
				}
			}
			// after the whole tree is there, so that paths can point to any object of it
			foreach (Tuple<object, string, string> s in sets) Set(s.Item1, s.Item2, s.Item3, paths);
			foreach (GameObject g in inactive) g.SetActive(false);
			return root;
		}

		static void Set(object target, string member, string value, Dictionary<string, GameObject> paths)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				// Any field or settable property takes a value here, even one Unity would not
				// serialize. It holds on this asset, but, as with Unity's serialization, its
				// Instantiate copies drop it.
				FieldInfo f = t.GetField(member, Members);
				if (f != null)
				{
					f.SetValue(target, Value(f.FieldType, value, paths));
					return;
				}
				PropertyInfo p = t.GetProperty(member, Members);
				if (p != null && p.CanWrite)
				{
					p.SetValue(target, Value(p.PropertyType, value, paths));
					return;
				}
			}
			throw new MissingMemberException(target.GetType().Name, member);
		}

		internal static object Value(Type type, string v, Dictionary<string, GameObject> paths)
		{
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				string[] parts = v.Length == 0 ? new string[0] : v.Split(';');
				Array items = Array.CreateInstance(item, parts.Length);
				for (int i = 0; i < parts.Length; i++) items.SetValue(Value(item, parts[i], paths), i);
				return type.IsArray ? items : Activator.CreateInstance(type, items);
			}
			if (v.StartsWith("@") && typeof(Component).IsAssignableFrom(type))
				return (Resources.Load(v.Substring(1), typeof(GameObject)) as GameObject)?.GetComponent(type);
			if (v.StartsWith("@")) return Resources.Load(v.Substring(1), type);
			if (v.StartsWith("{") && v.EndsWith("}"))
			{
				object o = Activator.CreateInstance(type, true);
				foreach (string word in Words(v.Substring(1, v.Length - 2)))
					Set(o, word.Substring(0, word.IndexOf('=')), word.Substring(word.IndexOf('=') + 1), paths);
				return o;
			}
			if (type == typeof(string)) return v;
			if (type.IsEnum) return Enum.Parse(type, v);
			if (type == typeof(GameObject)) return paths[v];
			if (typeof(Component).IsAssignableFrom(type)) return paths[v].GetComponent(type);
			if (type.IsPrimitive) return Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
			object[] n = v.Split(',').Select(s => (object)float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			ConstructorInfo ctor = type.GetConstructors().First(c => c.GetParameters().Length == n.Length && c.GetParameters().All(p => p.ParameterType == typeof(float)));
			return ctor.Invoke(n);
		}

		static Type FindType(string name)
		{
			Type type;
			if (types.TryGetValue(name, out type)) return type;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
				type = all.FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
				if (type != null) return types[name] = type;
			}
			throw new TypeLoadException("prefab component type not found: " + name);
		}

		// words split at spaces, double quotes keeping spaces (and giving empty values), as do braces (kept)
		static List<string> Words(string line)
		{
			List<string> words = new List<string>();
			StringBuilder word = new StringBuilder();
			bool quoted = false, any = false;
			int braces = 0;
			foreach (char c in line)
			{
				if (c == '"' && braces == 0)
				{
					quoted = !quoted;
					any = true;
				}
				else if (char.IsWhiteSpace(c) && !quoted && braces == 0)
				{
					if (any) words.Add(word.ToString());
					word.Clear();
					any = false;
				}
				else
				{
					braces += c == '{' ? 1 : c == '}' ? -1 : 0;
					word.Append(c);
					any = true;
				}
			}
			if (any) words.Add(word.ToString());
			return words;
		}
	}
}
