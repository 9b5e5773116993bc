// Stand-in for Unity's 2D physics: colliders, Rigidbody2D moving by its velocity, trigger messages each fixed step, CircleCastAll.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		[NonSerialized] internal readonly int id = ++count;
		static int count;
		public bool isTrigger;
		public Vector2 offset;

		internal bool live { get { return enabled && !destroyed && gameObject.live; } }

		// World shape: a box (middle, x axis, half extents) grown by a radius; a circle is a box of no extent.
		internal Vector2 mid, axis, half;
		internal float round, reach; // reach: the radius of a circle around it all
		internal Rigidbody2D body; // the body that carries it: its object's or its nearest parent's

		internal virtual void Place()
		{
			body = null;
			for (Transform t = transform; t != null && body == null; t = t.parent) body = t.GetComponent<Rigidbody2D>();
			Vector3 s = transform.worldScale;
			Quaternion r = transform.rotation;
			mid = (Vector2)(transform.position + r * Vector3.Scale(offset, s));
			axis = ((Vector2)(r * Vector3.right)).normalized;
			if (axis == Vector2.zero) axis = Vector2.right;
			half = Vector2.zero;
			round = reach = 0f;
		}

		internal float left { get { return mid.x - reach; } }

		internal Vector2 Closest(Vector2 p)
		{
			Vector2 v = new Vector2(-axis.y, axis.x), d = p - mid;
			return mid + axis * Mathf.Clamp(Vector2.Dot(d, axis), -half.x, half.x) + v * Mathf.Clamp(Vector2.Dot(d, v), -half.y, half.y);
		}

		internal static bool Overlap(Collider2D a, Collider2D b)
		{
			// two boxes: no separating axis among their sides' normals
			if (a.round == 0f && b.round == 0f)
				return !Separated(a, b, a.axis) && !Separated(a, b, new Vector2(-a.axis.y, a.axis.x))
					&& !Separated(a, b, b.axis) && !Separated(a, b, new Vector2(-b.axis.y, b.axis.x));
			if (a.round == 0f) { Collider2D t = a; a = b; b = t; }
			// a is a circle: b's nearest point to its centre
			return (b.Closest(a.mid) - a.mid).magnitude <= a.round + b.round;
		}

		static bool Separated(Collider2D a, Collider2D b, Vector2 n)
		{
			return Math.Abs(Vector2.Dot(b.mid - a.mid, n)) > a.Extent(n) + b.Extent(n);
		}

		float Extent(Vector2 n)
		{
			return half.x * Math.Abs(Vector2.Dot(axis, n)) + half.y * Math.Abs(Vector2.Dot(new Vector2(-axis.y, axis.x), n));
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override void Place()
		{
			base.Place();
			Vector3 s = transform.worldScale;
			half = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) * 0.5f;
			reach = half.magnitude;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		public Vector2 center { get { return offset; } set { offset = value; } }

		internal override void Place()
		{
			base.Place();
			Vector3 s = transform.worldScale;
			round = reach = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
		}
	}

	// The 3D box collider; only switched on and off by its callers.
	public class BoxCollider : Component
	{
		public bool enabled = true;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;

		// As Box2D's SetAwake(false): the body stops.
		public void Sleep() { velocity = Vector2.zero; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		static Collider2D[] Live()
		{
			Collider2D[] all = Object.FindObjectsOfType(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.live).ToArray();
			foreach (Collider2D c in all) c.Place();
			return all;
		}

		// Called by the frame loop after each FixedUpdate pass: bodies move by their velocity, then the triggers' messages.
		public static void Step()
		{
			foreach (Rigidbody2D r in Object.FindObjectsOfType(typeof(Rigidbody2D)))
				if (r.velocity != Vector2.zero) r.transform.position += (Vector3)(r.velocity * Time.deltaTime);

			// sweep along x: only pairs whose reaches overlap in x are tested
			Collider2D[] all = Live().OrderBy(c => c.left).ToArray();
			var now = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length && all[j].left <= all[i].mid.x + all[i].reach; j++)
				{
					Collider2D a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
					if (a.body != null && a.body == b.body) continue;
					if (Collider2D.Overlap(a, b)) now.Add(a.id < b.id ? (a, b) : (b, a));
				}
			var previous = contacts;
			contacts = new HashSet<(Collider2D, Collider2D)>();
			foreach (var pair in now)
			{
				if (!pair.Item1.live || !pair.Item2.live) continue;
				contacts.Add(pair);
				Send(pair, previous.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			}
			foreach (var pair in previous)
				if (!contacts.Contains(pair)) Send(pair, "OnTriggerExit2D");
		}

		// To the scripts of each collider's object (and of its body's object), with the other collider.
		static void Send((Collider2D, Collider2D) pair, string message)
		{
			Deliver(pair.Item1, pair.Item2, message);
			Deliver(pair.Item2, pair.Item1, message);
		}

		static void Deliver(Collider2D self, Collider2D other, string message)
		{
			if (self.destroyed || !self.gameObject.live) return;
			var targets = new List<GameObject> { self.gameObject };
			if (self.body != null && self.body.gameObject != self.gameObject) targets.Add(self.body.gameObject);
			foreach (GameObject go in targets)
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
					if (!b.destroyed) PlayerLoop.Send(b, message, other);
		}

		// A circle swept from origin along direction: every live collider on a layer of layerMask that it touches, nearest first.
		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
		{
			direction.Normalize();
			int n = radius > 0f ? Mathf.CeilToInt(distance / (radius * 0.5f)) : 0;
			var hits = new List<(int, float, Collider2D)>();
			foreach (Collider2D c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				for (int i = 0; i <= n; i++)
				{
					Vector2 p = origin + direction * (n == 0 ? 0f : distance * i / n);
					if ((c.Closest(p) - p).magnitude <= radius + c.round)
					{
						hits.Add((i, (c.Closest(origin) - origin).magnitude, c));
						break;
					}
				}
			}
			return hits.OrderBy(h => h.Item1).ThenBy(h => h.Item2).Select(h => new RaycastHit2D { collider = h.Item3 }).ToArray();
		}
	}
}
