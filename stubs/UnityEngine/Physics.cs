// Stand-in for the Unity engine (UnityEngine): Collider, BoxCollider, Rigidbody, RaycastHit and Physics
// (axis-aligned boxes, trigger messages, raycasts; bodies move by their velocity).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual Vector3 BoxCenter { get { return Vector3.zero; } }
		internal virtual Vector3 BoxSize { get { return Vector3.one; } }

		// The Rigidbody on this object or its nearest parent.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if ((object)rb != null) return rb;
				}
				return null;
			}
		}

		internal bool Takes { get { return enabled && !m_destroyed && m_go.activeInHierarchy; } }

		/// <summary>
		/// The world box stays axis-aligned. The transform's rotation moves the center but never
		/// turns the box, and the scale is applied per axis. A Unity BoxCollider rotates with its
		/// transform. For example, a unit box turned 45 degrees about y spans 1 along x and z here,
		/// where Unity's rotated box reaches about 1.41.
		/// </summary>
		internal void WorldBox(out Vector3 min, out Vector3 max)
		{
			Transform t = transform;
			Vector3 c = t.TransformPoint(BoxCenter);
			Vector3 s = Vector3.Scale(BoxSize, t.lossyScale);
			Vector3 e = new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)) * 0.5f;
			min = c - e;
			max = c + e;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 BoxCenter { get { return center; } }
		internal override Vector3 BoxSize { get { return size; } }
	}

	public class Rigidbody : Component
	{
		Vector3 m_velocity, m_angularVelocity;
		bool m_kinematic;

		// As in Unity, a kinematic body has no velocity: what is set while it is kinematic is ignored,
		// and making it kinematic stops it.
		public Vector3 velocity { get { return m_velocity; } set { if (!m_kinematic) m_velocity = value; } }
		public Vector3 angularVelocity { get { return m_angularVelocity; } set { if (!m_kinematic) m_angularVelocity = value; } }
		public bool isKinematic
		{
			get { return m_kinematic; }
			set { m_kinematic = value; if (value) m_velocity = m_angularVelocity = Vector3.zero; }
		}
		public float mass = 1f;

		// Unity's default ForceMode.Force: the force acts for one fixed step.
		public void AddForce(Vector3 force)
		{
			if (!isKinematic) velocity += force * (Time.fixedDeltaTime / mass);
		}
	}

	public struct RaycastHit
	{
		internal Vector3 m_point;
		internal float m_distance;
		internal Collider m_collider;

		public Vector3 point { get { return m_point; } }
		public float distance { get { return m_distance; } }
		public Collider collider { get { return m_collider; } }
		public Transform transform { get { return m_collider == null ? null : m_collider.transform; } }
		public Rigidbody rigidbody { get { return m_collider == null ? null : m_collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static Dictionary<long, Collider[]> pairs = new Dictionary<long, Collider[]>();
		// The layer collision matrix: pairs of layers whose colliders never touch (raycasts are not affected).
		static readonly HashSet<int> ignored = new HashSet<int>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			int key = System.Math.Min(layer1, layer2) * 32 + System.Math.Max(layer1, layer2);
			if (ignore) ignored.Add(key);
			else ignored.Remove(key);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, layerMask);
		}

		// Nearest box hit along the ray; boxes that contain the origin are not hit, as in Unity.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float len = direction.magnitude;
			if (len < 1e-12f) return false;
			Vector3 d = direction / len;
			float best = maxDistance;
			Collider found = null;
			foreach (Collider c in colliders)
			{
				if (!c.Takes || (layerMask & (1 << c.m_go.layer)) == 0) continue;
				Vector3 min, max;
				c.WorldBox(out min, out max);
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				if (!Slab(origin.x, d.x, min.x, max.x, ref tmin, ref tmax) || !Slab(origin.y, d.y, min.y, max.y, ref tmin, ref tmax)
					|| !Slab(origin.z, d.z, min.z, max.z, ref tmin, ref tmax)) continue;
				if (tmin < 0f || tmin > best) continue;
				best = tmin;
				found = c;
			}
			if ((object)found == null) return false;
			hitInfo.m_point = origin + d * best;
			hitInfo.m_distance = best;
			hitInfo.m_collider = found;
			return true;
		}

		static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
		{
			if (System.Math.Abs(d) < 1e-12f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
			if (t1 > tmin) tmin = t1;
			if (t2 < tmax) tmax = t2;
			return tmin <= tmax;
		}

		internal static void Reset()
		{
			colliders.Clear();
			bodies.Clear();
			pairs.Clear();
			ignored.Clear();
		}

		internal static void Compact()
		{
			colliders.RemoveAll(c => c.m_destroyed);
			bodies.RemoveAll(b => b.m_destroyed);
		}

		struct Entry
		{
			public Collider c;
			public Rigidbody rb;
			public Vector3 min, max;
		}

		internal static void Step(float dt)
		{
			// Bodies only drift by their velocity. Here there is no gravity and nothing blocks
			// them, whereas in Unity a non-kinematic Rigidbody falls under gravity by default and
			// solid colliders push each other apart.
			foreach (Rigidbody rb in bodies.ToArray())
			{
				if (rb.m_destroyed || rb.isKinematic || !rb.m_go.activeInHierarchy) continue;
				Transform t = rb.transform;
				t.position += rb.velocity * dt;
				float w = rb.angularVelocity.magnitude;
				if (w > 0f) t.rotation = Quaternion.AngleAxis(w * dt * 57.29578f, rb.angularVelocity / w) * t.rotation;
			}

			List<Entry> list = new List<Entry>();
			foreach (Collider c in colliders)
			{
				if (!c.Takes) continue;
				Entry e = new Entry { c = c, rb = c.attachedRigidbody };
				c.WorldBox(out e.min, out e.max);
				list.Add(e);
			}
			// Sweep along x: only boxes whose x ranges overlap are tested.
			list.Sort((a, b) => a.min.x.CompareTo(b.min.x));
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < list.Count; i++)
			{
				Entry a = list[i];
				for (int j = i + 1; j < list.Count && list[j].min.x < a.max.x; j++)
				{
					Entry b = list[j];
					// Only pairs that include a trigger are tracked, so OnCollisionEnter,
					// OnCollisionStay and OnCollisionExit are never sent. Unity sends these when
					// solid colliders touch and one of them has a non-kinematic Rigidbody.
					if (!a.c.isTrigger && !b.c.isTrigger) continue;
					if ((object)a.rb == null && (object)b.rb == null) continue;
					if ((object)a.rb == (object)b.rb || (object)a.c.m_go == (object)b.c.m_go) continue;
					int la = a.c.m_go.layer, lb = b.c.m_go.layer;
					if (ignored.Contains(System.Math.Min(la, lb) * 32 + System.Math.Max(la, lb))) continue;
					if (a.min.y >= b.max.y || b.min.y >= a.max.y || a.min.z >= b.max.z || b.min.z >= a.max.z) continue;
					Collider p = a.c, q = b.c;
					if (p.m_id > q.m_id) { p = b.c; q = a.c; }
					now[((long)p.m_id << 32) | (uint)q.m_id] = new Collider[] { p, q };
				}
			}
			Dictionary<long, Collider[]> before = pairs;
			pairs = now;
			foreach (KeyValuePair<long, Collider[]> kv in now)
				SendPair(before.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter", kv.Value[0], kv.Value[1]);
			foreach (KeyValuePair<long, Collider[]> kv in before)
				if (!now.ContainsKey(kv.Key) && kv.Value[0].Takes && kv.Value[1].Takes)
					SendPair("OnTriggerExit", kv.Value[0], kv.Value[1]);
		}

		static void SendPair(string message, Collider a, Collider b)
		{
			SendTo(message, a, b);
			SendTo(message, b, a);
		}

		// To the collider's object, and to its rigidbody's object when that is another one.
		static void SendTo(string message, Collider self, Collider other)
		{
			FrameLoop.SendTrigger(self.m_go, message, other);
			Rigidbody rb = self.attachedRigidbody;
			if ((object)rb != null && (object)rb.m_go != (object)self.m_go) FrameLoop.SendTrigger(rb.m_go, message, other);
		}
	}
}
