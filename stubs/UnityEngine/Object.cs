// Stand-in for Unity's UnityEngine.Object: name, Destroy, Instantiate (a copy of the object, its children and their fields), Find, Unity's null for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == (object)b) return true;
			if ((object)a == null) return b.destroyed;
			if ((object)b == null) return a.destroyed;
			return false;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj)
		{
			if ((object)obj != null) PlayerLoop.destroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in PlayerLoop.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original)
		{
			Transform t = original is GameObject g ? g.transform : ((Component)original).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		// Like Unity: the copy's fields that point into the original's hierarchy point into the copy's; Awake runs once all is copied.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			PlayerLoop.loading++;
			GameObject copy = CopyTree(source, map, null);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			PlayerLoop.loading--;
			if (copy.live) PlayerLoop.Activate(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, Transform parent)
		{
			var copy = new GameObject(source.name);
			copy.transform.SetParentLocal(parent);
			copy.activeSelf = source.activeSelf;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			Transform from = source.transform, to = copy.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			map[from] = to;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component n = copy.AddComponent(c.GetType());
				if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
				map[c] = n;
			}
			foreach (Transform child in from.children) CopyTree(child.gameObject, map, to);
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// the game's serialized fields as Unity's (no dictionaries, queues ...); all of a stand-in's, standing for its package's
					bool stub = t.Assembly == typeof(Object).Assembly;
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)
						|| !stub && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField))
							|| f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() != typeof(List<>))) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (v is Array a)
			{
				Array c = (Array)a.Clone();
				for (int i = 0; i < c.Length; i++) c.SetValue(CopyValue(c.GetValue(i), map), i);
				return c;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				IList c = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) c.Add(CopyValue(e, map));
				return c;
			}
			if (v != null && v.GetType().IsDefined(typeof(SerializableAttribute), false) && v.GetType().Assembly == typeof(Object).Assembly)
			{
				// a stand-in's serializable class (EventDelegate) is copied by value, as Unity does, its target into the copy
				object c = Activator.CreateInstance(v.GetType(), true);
				CopyFields(v, c, map);
				return c;
			}
			// Any other reference, such as an object of the game's own [Serializable] class, is
			// shared by the copy and the original here, whereas Unity's Instantiate gives the copy
			// its own instance of such a class.
			return v;
		}
	}
}
