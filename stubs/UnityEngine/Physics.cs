// Stand-in for the Unity engine's physics: rigidbodies moved by forces, drag and frozen axes;
// sphere and box colliders that report when a pair begins to overlap; ray casts. The one collision
// response: a body's sphere is kept out of a solid box that has no rigidbody (the level's edge).
// Bodies pass through each other.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[Flags]
	public enum RigidbodyConstraints {
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
	}

	/// <summary>
	/// Only two force modes exist here. Unity also has Acceleration and VelocityChange.
	/// </summary>
	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component {
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public RigidbodyConstraints constraints;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		[NonSerialized] Vector3 force, torque;

		public void AddForce (Vector3 f, ForceMode mode = ForceMode.Force) {
			if (mode == ForceMode.Impulse) velocity += f / mass;
			else force += f;
		}
		public void AddRelativeForce (Vector3 f) { force += transform.rotation * f; }
		public void AddTorque (Vector3 t) { torque += t; }

		internal void Step (float dt) {
			velocity = Freeze((velocity + force / mass * dt) * Mathf.Clamp01(1f - drag * dt), 2);
			// Torque is divided by mass here. Unity turns torque into angular acceleration through
			// the body's inertia tensor.
			angularVelocity = Freeze((angularVelocity + torque / mass * dt) * Mathf.Clamp01(1f - angularDrag * dt), 16);
			if (angularVelocity.magnitude > 7f) angularVelocity = angularVelocity.normalized * 7f;
			force = torque = Vector3.zero;
			transform.position += velocity * dt;
			float turn = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (turn > 0f) transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation;
		}

		// Zeroes the frozen axes; firstFlag is FreezePositionX or FreezeRotationX.
		Vector3 Freeze (Vector3 v, int firstFlag) {
			int c = (int)constraints;
			if ((c & firstFlag) != 0) v.x = 0;
			if ((c & firstFlag * 2) != 0) v.y = 0;
			if ((c & firstFlag * 4) != 0) v.z = 0;
			return v;
		}
	}

	public class Collider : Component {
		[SerializeField] bool m_Enabled = true;
		public bool isTrigger;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		internal virtual bool Overlaps (Collider other) { return false; }
		internal virtual float Enter (Ray ray) { return -1f; }
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;

		internal override bool Overlaps (Collider other) {
			Vector3 c = transform.position;
			Vector3 p = other is BoxCollider ? ((BoxCollider)other).Closest(c) : other.transform.position;
			float r = radius + (other is SphereCollider ? ((SphereCollider)other).radius : 0f);
			return (p - c).sqrMagnitude <= r * r;
		}

		internal override float Enter (Ray ray) {
			Vector3 oc = ray.origin - transform.position;
			float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - radius * radius;
			float disc = b * b - c;
			if (disc < 0f) return -1f;
			float t = -b - (float)Math.Sqrt(disc);
			return t >= 0f ? t : (c <= 0f ? 0f : -1f);
		}
	}

	// An axis-aligned box of the given size around the object's position.
	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;

		internal Vector3 Closest (Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(Mathf.Clamp(p.x, c.x - size.x / 2, c.x + size.x / 2),
				Mathf.Clamp(p.y, c.y - size.y / 2, c.y + size.y / 2),
				Mathf.Clamp(p.z, c.z - size.z / 2, c.z + size.z / 2));
		}

		internal override bool Overlaps (Collider other) {
			if (other is SphereCollider) return other.Overlaps(this);
			BoxCollider b = (BoxCollider)other;
			Vector3 d = b.transform.position - transform.position;
			return Math.Abs(d.x) * 2 <= size.x + b.size.x && Math.Abs(d.y) * 2 <= size.y + b.size.y && Math.Abs(d.z) * 2 <= size.z + b.size.z;
		}

		internal override float Enter (Ray ray) {
			float near = 0f, far = float.MaxValue;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			Vector3 c = transform.position;
			float[] lo = { c.x - size.x / 2, c.y - size.y / 2, c.z - size.z / 2 }, hi = { c.x + size.x / 2, c.y + size.y / 2, c.z + size.z / 2 };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-8f) {
					if (o[i] < lo[i] || o[i] > hi[i]) return -1f;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : -1f;
		}
	}

	public class Collision {
		public GameObject gameObject { get; internal set; }
	}

	public static class Physics {
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Reset () { touching.Clear(); }

		internal static void Step (float dt) {
			foreach (Rigidbody r in (Rigidbody[])Engine.FindObjectsOfType(typeof(Rigidbody))) r.Step(dt);
			List<Collider> all = new List<Collider>();
			foreach (Collider c in (Collider[])Engine.FindObjectsOfType(typeof(Collider)))
				if (c.enabled) all.Add(c);
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					if (a.rigidbody == null && b.rigidbody == null) continue;
					if (!a.Overlaps(b)) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					now.Add(pair);
					if (!touching.Contains(pair)) Begin(a, b);
					KeepOut(a, b);
					KeepOut(b, a);
				}
			}
			touching = now;
		}

		/// <summary>
		/// Only enter messages are sent. This stub never sends the Stay or Exit messages that Unity
		/// sends while a pair keeps touching and when it separates.
		/// </summary>
		static void Begin (Collider a, Collider b) {
			if (a.isTrigger || b.isTrigger) {
				if (a) a.SendMessage("OnTriggerEnter", b);
				if (b) b.SendMessage("OnTriggerEnter", a);
			} else {
				if (a) a.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject });
				if (b) b.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject });
			}
		}

		// Puts the body's sphere just inside the box's surface, so the pair still touches, and drops
		// its velocity into the box. A centre inside the box leaves through the nearest side.
		static void KeepOut (Collider body, Collider wall) {
			SphereCollider s = body as SphereCollider;
			BoxCollider box = wall as BoxCollider;
			if (s == null || box == null || body.isTrigger || wall.isTrigger || body.rigidbody == null || wall.rigidbody != null) return;
			Vector3 c = body.transform.position, p = box.Closest(c), n = c - p;
			if (n.sqrMagnitude < 1e-8f) {
				Vector3 d = c - wall.transform.position;
				float x = box.size.x / 2 - Math.Abs(d.x), z = box.size.z / 2 - Math.Abs(d.z);
				n = x < z ? new Vector3(Math.Sign(d.x), 0, 0) : new Vector3(0, 0, Math.Sign(d.z));
				p = c + n * Math.Min(x, z);
			}
			n = n.normalized;
			body.transform.position = p + n * (s.radius * 0.99f);
			float into = Vector3.Dot(body.rigidbody.velocity, n);
			if (into < 0f) body.rigidbody.velocity -= n * into;
		}

		/// <summary>
		/// A ray whose origin lies inside a sphere or box hits it at distance 0 here. Unity's
		/// Raycast does not report colliders that contain the ray's origin.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hit) {
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider c in (Collider[])Engine.FindObjectsOfType(typeof(Collider))) {
				float t = c.enabled ? c.Enter(ray) : -1f;
				if (t < 0f || t >= best) continue;
				best = t;
				hit = new RaycastHit { point = ray.GetPoint(t), collider = c };
			}
			return hit.collider != null;
		}
	}
}
