// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the object it sits on, GetComponent, enabled, coroutines, Invoke.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		/// <summary>
		/// In this stub, a tag that is not defined just compares unequal and gives false, unlike
		/// Unity, which reports an error for it.
		/// </summary>
		public bool CompareTag(string t) { return gameObject.tag == t; }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken, started, onEnabled;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (value && gameObject.live) PlayerLoop.Wake(this);
				else if (!value && onEnabled) PlayerLoop.Sleep((MonoBehaviour)this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return PlayerLoop.Start(this, (IEnumerator)PlayerLoop.Call(this, methodName, value), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in PlayerLoop.coroutines) if (c.owner == this && c.methodName == methodName) c.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in PlayerLoop.coroutines) if (c.owner == this) c.done = true;
		}

		public void Invoke(string methodName, float time)
		{
			PlayerLoop.invokes.Add(Tuple.Create(this, methodName, Time.time + time));
		}
	}
}
