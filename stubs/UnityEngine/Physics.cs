// Stand-in for the game engine's physics (UnityEngine), just enough: collider bounds, trigger
// enter/exit, raycasts and sphere overlaps with layer masks, and pushed bodies that slide, fall
// to the ground and stop.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Moves non-kinematic bodies by velocity, gravity and ground friction each step, and sends
	/// trigger enter and exit messages worked out from world bounds. Unlike Unity, solid colliders
	/// never push one another apart and send no collision messages. A body stops falling only on
	/// the top of a non-trigger collider on the Ground layer. A trigger pair fires even when
	/// neither side has a Rigidbody, where Unity needs one.
	/// </summary>
	public abstract class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public abstract Bounds bounds { get; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
		// Whether the collider touches bounds that its own bounds meet (a sphere is finer than its box)
		internal virtual bool Overlaps (Bounds b) { return true; }
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds {
			get {
				Quaternion r = transform.rotation;
				Vector3 e = Vector3.Scale(size, transform.lossyScale) * 0.5f;
				Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
				Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(transform.TransformPoint(center), ext * 2);
			}
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		internal float WorldRadius {
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}
		public override Bounds bounds {
			get { float r = WorldRadius; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2); }
		}
		/// <summary>
		/// Box colliders keep the base default of true, so a rotated box is tested only by its
		/// axis-aligned bounds, while Unity tests the box's real shape; only spheres are refined
		/// here.
		/// </summary>
		internal override bool Overlaps (Bounds b) {
			Vector3 c = transform.TransformPoint(center), mn = b.min, mx = b.max;
			Vector3 p = new Vector3(Mathf.Clamp(c.x, mn.x, mx.x), Mathf.Clamp(c.y, mn.y, mx.y), Mathf.Clamp(c.z, mn.z, mx.z));
			return (p - c).magnitude <= WorldRadius;
		}
	}

	/// <summary>A body that, when not kinematic, is moved by its velocity, gravity and ground friction.</summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1;
		/// <summary>How fast sliding on the ground stops, in units per second per second.</summary>
		public static float groundFriction = 20;

		// A force over one physics step
		public void AddForce (Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }

		internal void Move (float dt) {
			if (isKinematic || !gameObject.activeInHierarchy) return;
			Vector3 pos = transform.position;
			float ground;
			bool hasGround = Physics.GroundBelow(pos, out ground);
			bool grounded = hasGround && pos.y <= ground + 0.01f && velocity.y <= 0;
			if (useGravity && !grounded) velocity += Physics.gravity * dt;
			if (grounded) {
				velocity.y = 0;
				Vector3 flat = new Vector3(velocity.x, 0, velocity.z);
				// Ground friction is one global rate here, not Unity's per-collider physic
				// materials.
				flat = Vector3.MoveTowards(flat, Vector3.zero, groundFriction * dt);
				velocity = new Vector3(flat.x, 0, flat.z);
			}
			pos += velocity * dt;
			if (hasGround && pos.y < ground && transform.position.y >= ground - 0.01f) { pos.y = ground; velocity.y = 0; }
			transform.position = pos;
		}
	}

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5;
		static HashSet<long> touching = new HashSet<long>();
		static Dictionary<long, KeyValuePair<Collider, Collider>> pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		internal static void Reset () { touching.Clear(); pairs.Clear(); }

		static List<Collider> All () {
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.Live()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) if (c is Collider && ((Collider)c).Live) list.Add((Collider)c);
			}
			return list;
		}

		static List<Bounds> grounds = new List<Bounds>();

		/// <summary>The top of the highest solid collider on the Ground layer under the point.</summary>
		internal static bool GroundBelow (Vector3 p, out float top) {
			top = float.MinValue;
			foreach (Bounds b in grounds) {
				if (p.x < b.min.x || p.x > b.max.x || p.z < b.min.z || p.z > b.max.z || b.max.y > p.y + 0.5f) continue;
				top = Math.Max(top, b.max.y);
			}
			return top > float.MinValue;
		}

		struct Entry { public Collider c; public Bounds b; public Rigidbody rb; public GameObject go; public bool trigger; }

		internal static void Step (float dt) {
			List<Collider> all = All();
			int groundLayer = LayerMask.NameToLayer("Ground");
			grounds.Clear();
			foreach (Collider c in all) if (!c.isTrigger && c.gameObject.layer == groundLayer) grounds.Add(c.bounds);
			HashSet<Rigidbody> moved = new HashSet<Rigidbody>();
			foreach (Collider c in all) {
				Rigidbody body = c.GetComponent<Rigidbody>();
				if (body != null && moved.Add(body)) body.Move(dt);
			}
			List<Entry> boxes = new List<Entry>();
			foreach (Collider c in all) boxes.Add(new Entry { c = c, b = c.bounds, rb = c.attachedRigidbody, go = c.gameObject, trigger = c.isTrigger });
			boxes.Sort((a, b) => a.b.min.x.CompareTo(b.b.min.x));
			HashSet<long> now = new HashSet<long>();
			for (int i = 0; i < boxes.Count; i++) {
				Entry a = boxes[i];
				for (int j = i + 1; j < boxes.Count && boxes[j].b.min.x <= a.b.max.x; j++) {
					Entry b = boxes[j];
					if (!a.trigger && !b.trigger || ReferenceEquals(a.go, b.go)) continue;
					if (!a.b.Intersects(b.b) || !a.c.Overlaps(b.b) || !b.c.Overlaps(a.b)) continue;
					if (a.rb != null && ReferenceEquals(a.rb, b.rb)) continue;
					long key = Key(a.c, b.c);
					now.Add(key);
					if (!touching.Contains(key)) {
						pairs[key] = new KeyValuePair<Collider, Collider>(a.c, b.c);
						Notify(a.c, b.c, "OnTriggerEnter");
					}
				}
			}
			foreach (long key in touching) {
				if (now.Contains(key)) continue;
				KeyValuePair<Collider, Collider> p = pairs[key];
				pairs.Remove(key);
				if (p.Key.Live && p.Value.Live) Notify(p.Key, p.Value, "OnTriggerExit");	// as the engine: no exit for a collider disabled or deactivated
			}
			touching = now;
		}

		static long Key (Collider a, Collider b) {
			long x = a.id, y = b.id;
			return x < y ? (x << 32) | y : (y << 32) | x;
		}

		static void Notify (Collider a, Collider b, string message) {
			Engine.Send(a.gameObject, message, b);
			Rigidbody ra = a.attachedRigidbody;
			if (ra != null && ra.gameObject != a.gameObject) Engine.Send(ra.gameObject, message, b);
			Engine.Send(b.gameObject, message, a);
			Rigidbody rb = b.attachedRigidbody;
			if (rb != null && rb.gameObject != b.gameObject) Engine.Send(rb.gameObject, message, a);
		}

		public static bool Raycast (Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) {
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		}
		/// <summary>The nearest collider whose bounds the ray enters within the distance.</summary>
		public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
			hit = new RaycastHit();
			float best = maxDistance;
			foreach (Collider c in All()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds cb = c.bounds;	// a ray that starts inside a collider does not hit it
				if (ray.origin.x > cb.min.x && ray.origin.x < cb.max.x && ray.origin.y > cb.min.y && ray.origin.y < cb.max.y && ray.origin.z > cb.min.z && ray.origin.z < cb.max.z) continue;
				float d;
				// Tests only the collider's world bounds, so a sphere or a rotated box is hit at
				// its bounding box, not at its surface as in Unity.
				if (Enter(ray, c.bounds, out d) && d <= best) {
					best = d;
					hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
				}
			}
			return hit.collider != null;
		}

		static bool Enter (Ray ray, Bounds b, out float dist) {
			float tmin = 0, tmax = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] mn = { b.min.x, b.min.y, b.min.z }, mx = { b.max.x, b.max.y, b.max.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-8f) {
					if (o[i] < mn[i] || o[i] > mx[i]) { dist = 0; return false; }
					continue;
				}
				float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			dist = tmin;
			return tmin <= tmax;
		}

		public static Collider[] OverlapSphere (Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }
		public static Collider[] OverlapSphere (Vector3 position, float radius, int layerMask) {
			List<Collider> list = new List<Collider>();
			foreach (Collider c in All()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				// Measures to the bounds too, not to the collider's shape as Unity does.
				Vector3 p = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
				if ((p - position).magnitude <= radius) list.Add(c);
			}
			return list.ToArray();
		}
	}
}
