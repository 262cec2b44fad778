// Stand-in for UnityEngine physics: box colliders as world AABBs, raycasts against them, and
// OnCollisionEnter/Exit when two start or stop overlapping; nothing is simulated. Not the real library.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

		internal virtual Vector3 localCenter { get { return Vector3.zero; } }
		internal virtual Vector3 localSize { get { return Vector3.one; } }

		/// <summary>The world-space box around the collider (its local box turned by the rotation, scaled by lossyScale).</summary>
		public Bounds bounds {
			get {
				var t = transform;
				var half = Vector3.Scale(t.lossyScale, localSize) * 0.5f;
				var r = t.rotation;
				Vector3 ax = r * new Vector3(half.x, 0f, 0f), ay = r * new Vector3(0f, half.y, 0f), az = r * new Vector3(0f, 0f, half.z);
				var extents = new Vector3(
					Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
					Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
					Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(t.TransformPoint(localCenter), extents * 2f);
			}
		}

		internal bool Usable { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 localCenter { get { return center; } }
		internal override Vector3 localSize { get { return size; } }
	}

	/// <summary>Holds its values; the game moves bodies through their transforms.</summary>
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		/// <summary>
		/// Velocity is never applied and useGravity has no effect in this stub, unlike Unity, which
		/// moves a non-kinematic body by them each physics step.
		/// </summary>
		public Vector3 velocity;
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return hitCollider; } }
		public Rigidbody rigidbody { get { return hitCollider != null ? hitCollider.attachedRigidbody : null; } }
		public Transform transform {
			get {
				var rb = rigidbody;
				return rb != null ? rb.transform : hitCollider != null ? hitCollider.transform : null;
			}
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	/// <summary>What a script's OnCollisionEnter/Exit receives: the other collider and where the boxes meet.</summary>
	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
	}

	public struct LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		int mask;

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int value) { return new LayerMask { mask = value }; }

		public static int NameToLayer(string layerName) {
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(builtIn, layerName);
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		/// <summary>The nearest enabled collider on the asked layers that the ray enters within maxDistance (not one it starts inside).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = default(RaycastHit);
			var dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			float best = maxDistance;
			bool found = false;
			foreach (var c in Engine.colliders) {
				if (!c.Usable || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d;
				Vector3 n;
				if (Enter(origin, dir, c.bounds, out d, out n) && d <= best) {
					best = d;
					found = true;
					hitInfo = new RaycastHit { hitCollider = c, distance = d, point = origin + dir * d, normal = n };
				}
			}
			return found;
		}

		// Slab test; the distance at which the ray enters the box, and the face it crosses.
		static bool Enter(Vector3 o, Vector3 d, Bounds b, out float dist, out Vector3 normal) {
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			Vector3 min = b.min, max = b.max;
			dist = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-9f) {
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = d[i] > 0f ? -1f : 1f; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0f) return false;   // behind, or starting inside
			dist = tmin;
			normal[axis] = sign;
			return true;
		}

		// ---- contacts, checked by Engine.Frame after LateUpdate
		static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();

		internal static void Reset() { touching = new Dictionary<long, Collider[]>(); }

		static Rigidbody Body(Collider c) { return c.attachedRigidbody; }

		internal static void Step() {
			// Trigger colliders are left out entirely, so this stub never sends OnTriggerEnter,
			// OnTriggerStay or OnTriggerExit, unlike Unity.
			var live = Engine.colliders.FindAll(c => c.Usable && !c.isTrigger);
			var boxes = new Dictionary<Collider, Bounds>(ReferenceEqualityComparer.Instance);
			var bodies = new Dictionary<Collider, Rigidbody>(ReferenceEqualityComparer.Instance);
			foreach (var c in live) {
				boxes[c] = c.bounds;
				bodies[c] = Body(c);
			}
			var now = new Dictionary<long, Collider[]>();
			var entered = new List<Collider[]>();
			foreach (var a in live) {
				var ra = bodies[a];
				if (ra == null || ra.isKinematic) continue;   // a moving body against anything
				foreach (var b in live) {
					if ((object)b == a || (object)b.gameObject == a.gameObject || (object)bodies[b] == ra) continue;
					var key = Key(a, b);
					if (now.ContainsKey(key) || !boxes[a].Intersects(boxes[b])) continue;
					var pair = new[] { a, b };
					now[key] = pair;
					if (!touching.ContainsKey(key)) entered.Add(pair);
				}
			}
			var left = new List<Collider[]>();
			foreach (var kv in touching)
				if (!now.ContainsKey(kv.Key) && !kv.Value[0].destroyed && !kv.Value[1].destroyed) left.Add(kv.Value);
			touching = now;
			// Only Enter and Exit are reported here; unlike Unity, no OnCollisionStay is sent for
			// pairs that keep touching.
			foreach (var p in entered) Report("OnCollisionEnter", p[0], p[1], boxes);
			foreach (var p in left) Report("OnCollisionExit", p[0], p[1], null);
		}

		static long Key(Collider a, Collider b) {
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}

		static void Report(string message, Collider a, Collider b, Dictionary<Collider, Bounds> boxes) {
			var ba = boxes != null ? boxes[a] : a.bounds;
			var bb = boxes != null ? boxes[b] : b.bounds;
			var point = (Vector3.Max(ba.min, bb.min) + Vector3.Min(ba.max, bb.max)) * 0.5f;
			Deliver(message, a, b, point);
			Deliver(message, b, a, point);
		}

		// To the scripts on the collider's object, and on its rigidbody's object when that is another.
		static void Deliver(string message, Collider self, Collider other, Vector3 point) {
			var rs = Body(self);
			var ro = Body(other);
			var collision = new Collision {
				collider = other,
				contacts = new[] { new ContactPoint { point = point, normal = (self.transform.position - other.transform.position).normalized, thisCollider = self, otherCollider = other } },
				relativeVelocity = (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero)
			};
			SendTo(self.gameObject, message, collision);
			if (rs != null && rs.gameObject != self.gameObject) SendTo(rs.gameObject, message, collision);
		}

		static void SendTo(GameObject go, string message, Collision collision) {
			if (!go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) Messages.Call(mb, message, collision);
		}
	}
}
