// Stand-in for Unity's GameObject: name, tag, layer, active state, components, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep, isAsset; // isAsset: a prefab's root (Prefab.cs), out of the scene; Instantiate makes live copies
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			PlayerLoop.objects.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool live { get { return !destroyed && PlayerLoop.loading == 0 && !transform.root.gameObject.isAsset && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = live;
			activeSelf = value;
			if (!was && live) PlayerLoop.Activate(this);
			else if (was && !live) PlayerLoop.Deactivate(this);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (live) PlayerLoop.Wake(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list, bool inactive)
		{
			if (!inactive && !go.activeInHierarchy) return;
			list.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform.children) Collect(child.gameObject, list, inactive);
		}

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SendMessage(string methodName, object value = null)
		{
			if (!components.Any(c => c is MonoBehaviour && PlayerLoop.Methods(c.GetType(), methodName).Length > 0))
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) PlayerLoop.Send(b, methodName, value);
		}

		// a name, or a path of names ("Parent/Child") as Unity takes it
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			return PlayerLoop.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && Named(g.transform, path, path.Length - 1));
		}
		static bool Named(Transform t, string[] path, int i) { return t != null && t.name == path[i] && (i == 0 || Named(t.parent, path, i - 1)); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// An undefined tag gives an empty array here, and null from the two methods above, unlike
		/// Unity, which throws a UnityException for a tag not defined in its tag manager.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return PlayerLoop.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}
}
