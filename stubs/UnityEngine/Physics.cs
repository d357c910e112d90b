// Stand-in for the Unity engine's 2D physics (UnityEngine): plain. Bodies move by their velocity, there is no
// gravity and no collision response; colliders have bounds, and each physics step sends the trigger and
// collision messages for every pair whose bounds overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
		/// <summary>
		/// Knows only these two names and gives -1 for every other name. Unity reads the project's
		/// layer settings, so built-in names such as "Ignore Raycast" (layer 2) resolve there but
		/// not here.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "Ground": return 8;
				default: return -1;
			}
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public bool fixedAngle;
		public float angularDrag = 0.05f;
		public float mass = 1f;

		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public float rotation
		{
			get { return transform.eulerAngles.z; }
			set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
		}

		public void AddForce(Vector2 force) { velocity += force / mass * Time.fixedDeltaTime; }
		public void AddForceAtPosition(Vector2 force, Vector2 at)
		{
			AddForce(force);
			Vector2 r = at - position;
			// The torque is divided by mass instead of the body's rotational inertia, as Unity's
			// solver uses, so the same force spins a body at a different rate.
			if (!fixedAngle) angularVelocity += (r.x * force.y - r.y * force.x) / mass * Time.fixedDeltaTime * Mathf.Rad2Deg;
		}
	}

	public class ContactPoint2D
	{
		public Vector2 point;
		public Vector2 normal;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public ContactPoint2D[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		/// <summary>World-space box around the shape's local points.</summary>
		public Bounds bounds
		{
			get
			{
				Vector2[] local = LocalPoints();
				Vector3 position = transform.position, scale = transform.lossyScale;
				Quaternion rotation = transform.rotation;
				float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
				foreach (Vector2 p in local)
				{
					Vector3 w = position + rotation * Vector3.Scale(scale, p + offset);
					minX = Mathf.Min(minX, w.x); maxX = Mathf.Max(maxX, w.x);
					minY = Mathf.Min(minY, w.y); maxY = Mathf.Max(maxY, w.y);
				}
				if (local.Length == 0) return new Bounds(position, Vector3.zero);
				return new Bounds(new Vector3((minX + maxX) / 2, (minY + maxY) / 2, 0), new Vector3(maxX - minX, maxY - minY, 0));
			}
		}
		internal abstract Vector2[] LocalPoints();
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Vector2[] LocalPoints()
		{
			// The circle is stood in for by the corners of its bounding square, so rotating it
			// widens its bounds. In Unity a circle's bounds keep the same size under rotation.
			return new[] { new Vector2(-radius, -radius), new Vector2(radius, radius), new Vector2(-radius, radius), new Vector2(radius, -radius) };
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2[] LocalPoints()
		{
			Vector2 h = size / 2;
			return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y), new Vector2(h.x, -h.y) };
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];
		internal override Vector2[] LocalPoints() { return points; }
	}

	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
		internal override Vector2[] LocalPoints() { return points; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
		static Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();

		// Colliders and their bounds as of the last physics step or change to the scene's objects;
		// queries between steps read these.
		static int cachedVersion = -1, steps, boundsStep = -1;
		static Collider2D[] cached = new Collider2D[0];
		static Bounds[] cachedBounds = new Bounds[0];
		static Rigidbody2D[] cachedBodies = new Rigidbody2D[0];

		static void Refresh()
		{
			if (cachedVersion != Host.version)
			{
				cached = Colliders().ToArray();
				cachedBodies = cached.Select(c => c.attachedRigidbody).ToArray();
				cachedVersion = Host.version;
				boundsStep = -1;
			}
			if (boundsStep == steps) return;
			cachedBounds = cached.Select(c => c.bounds).ToArray();
			boundsStep = steps;
		}

		static IEnumerable<KeyValuePair<Collider2D, Bounds>> Query(int layerMask)
		{
			Refresh();
			for (int i = 0; i < cached.Length; i++)
				if (!cached[i].destroyed && (layerMask & (1 << cached[i].gameObject.layer)) != 0)
					yield return new KeyValuePair<Collider2D, Bounds>(cached[i], cachedBounds[i]);
		}

		static IEnumerable<Collider2D> Colliders()
		{
			foreach (GameObject go in Host.SceneObjects().ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider2D col && col.enabled) yield return col;
		}

		public static void IgnoreCollision(Collider2D a, Collider2D b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore)
		{
			if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
			else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
		}

		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB) { return OverlapArea(pointA, pointB, DefaultRaycastLayers); }
		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
		{
			Bounds area = new Bounds((pointA + pointB) / 2, new Vector3(Mathf.Abs(pointA.x - pointB.x), Mathf.Abs(pointA.y - pointB.y), 0));
			// Only the colliders' bounding boxes are tested, not their actual shapes as Unity
			// does. A collider whose box reaches into the area counts even where its shape does
			// not.
			return Query(layerMask).FirstOrDefault(c => c.Value.Intersects(area)).Key;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
		}
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 d = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			if (d == Vector2.zero) return hits.ToArray();
			foreach (KeyValuePair<Collider2D, Bounds> pair in Query(layerMask))
			{
				Collider2D c = pair.Key;
				Bounds b = pair.Value;
				float tMin = 0, tMax = distance;
				Vector2 normal = -d;
				// The ray is clipped against each collider's axis-aligned bounds rather than its
				// shape, so a hit on a rotated box or a circle lands on its box. Each slab call
				// narrows the ray's range, and the normal comes from the side it entered last.
				if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref tMin, ref tMax, ref normal, Vector2.right)) continue;
				if (!Slab(origin.y, d.y, b.min.y, b.max.y, ref tMin, ref tMax, ref normal, Vector2.up)) continue;
				hits.Add(new RaycastHit2D { collider = c, point = origin + d * tMin, normal = normal, distance = tMin });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax, ref Vector2 normal, Vector2 axis)
		{
			if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			Vector2 n = -axis;
			if (t1 > t2) { float s = t1; t1 = t2; t2 = s; n = axis; }
			if (t1 > tMin) { tMin = t1; normal = n; }
			if (t2 < tMax) tMax = t2;
			return tMin <= tMax;
		}

		/// <summary>One physics step: move the bodies, then send enter/stay/exit for every overlapping pair.</summary>
		internal static void Step(float dt)
		{
			foreach (GameObject go in Host.SceneObjects().ToArray())
			{
				if (!go.activeInHierarchy) continue;
				Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
				if (rb == null || rb.isKinematic) continue;
				if (rb.velocity != Vector2.zero) rb.position += rb.velocity * dt;
				if (!rb.fixedAngle && rb.angularVelocity != 0)
				{
					rb.rotation += rb.angularVelocity * dt;
					rb.angularVelocity *= 1f / (1f + dt * rb.angularDrag);
				}
			}

			steps++;
			Refresh();
			Collider2D[] all = cached;
			Bounds[] bounds = cachedBounds;
			Rigidbody2D[] bodies = cachedBodies;
			Dictionary<(Collider2D, Collider2D), bool> now = new Dictionary<(Collider2D, Collider2D), bool>();
			for (int i = 0; i < all.Length; i++)
			{
				// Kinematic bodies count as bodies here, so they get collision messages with
				// static colliders and with each other. In Unity, by default, such pairs raise
				// only trigger messages.
				if (bodies[i] == null) continue;
				for (int j = 0; j < all.Length; j++)
				{
					// Each pair once: a body with a static collider, or two bodies in order.
					if (j == i || (bodies[j] != null && j < i) || !bounds[i].Intersects(bounds[j])) continue;
					Collider2D a = all[i], b = all[j];
					// Any two colliders under one root are never paired here. Unity only skips
					// colliders attached to the same Rigidbody2D, so parented objects with bodies
					// of their own still collide there.
					if (a.transform.root == b.transform.root || ignored.Contains((a, b))) continue;
					now[a.id < b.id ? (a, b) : (b, a)] = a.isTrigger || b.isTrigger;
				}
			}
			// Pairs that parted first, so a contact that goes on is the last word of the step.
			foreach (KeyValuePair<(Collider2D, Collider2D), bool> pair in touching)
				if (!now.ContainsKey(pair.Key)) Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
			foreach (KeyValuePair<(Collider2D, Collider2D), bool> pair in now)
				Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, touching.ContainsKey(pair.Key) ? "Stay" : "Enter");
			touching = now;
		}

		static void Notify(Collider2D a, Collider2D b, bool trigger, string phase)
		{
			if (a.destroyed || b.destroyed) return;
			Vector2 point = Overlap(a.bounds, b.bounds);
			Deliver(a, b, trigger, phase, point);
			Deliver(b, a, trigger, phase, point);
		}

		static Vector2 Overlap(Bounds a, Bounds b)
		{
			return new Vector2((Mathf.Max(a.min.x, b.min.x) + Mathf.Min(a.max.x, b.max.x)) / 2,
				(Mathf.Max(a.min.y, b.min.y) + Mathf.Min(a.max.y, b.max.y)) / 2);
		}

		static void Deliver(Collider2D self, Collider2D other, bool trigger, string phase, Vector2 point)
		{
			object arg = trigger ? (object)other : new Collision2D
			{
				collider = other,
				contacts = new[] { new ContactPoint2D { point = point, normal = ((Vector2)(self.bounds.center - other.bounds.center)).normalized } }
			};
			string method = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
			Host.SendPhysics(self.gameObject, method, arg);
			Rigidbody2D body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) Host.SendPhysics(body.gameObject, method, arg);
		}

		internal static void Clear() { ignored.Clear(); touching.Clear(); }
	}
}
