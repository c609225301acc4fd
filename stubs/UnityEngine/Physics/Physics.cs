// Stand-in for Unity's Physics, Collision, ContactPoint, RaycastHit, QueryTriggerInteraction and LayerMask (not Unity): overlap messages once per fixed step, ray and line casts.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		/// <summary>
		/// Always the collider's transform in this stub, unlike Unity, which gives the transform of
		/// the attached Rigidbody when there is one.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		int mask;

		public int value { get { return mask; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		// One overlapping pair of colliders; a is under a Rigidbody, n points from b towards a.
		class Pair
		{
			public Collider a, b;
			public Rigidbody ra, rb;
			public GameObject ga, gb;
			public bool trigger, matched;
			public Vector3 n, p;
		}

		static List<Pair> contacts = new List<Pair>();

		internal static void ResetState() { contacts.Clear(); }

		static bool Live(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

		internal static void Simulate()
		{
			List<Collider> cs = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (Live(c)) cs.Add(c);
			int count = cs.Count;
			Rigidbody[] rbs = new Rigidbody[count];
			Bounds[] bs = new Bounds[count];
			for (int i = 0; i < count; i++) { rbs[i] = cs[i].attachedRigidbody; bs[i] = cs[i].bounds; }

			List<Pair> now = new List<Pair>();
			List<bool> fresh = new List<bool>();
			for (int i = 0; i < count; i++)
			{
				if (rbs[i] == null) continue;
				for (int j = 0; j < count; j++)
				{
					if (j == i || rbs[j] == rbs[i] || (rbs[j] != null && j < i)) continue;
					Vector3 n, p;
					if (!Overlap(cs[i], bs[i], cs[j], bs[j], out n, out p)) continue;
					Collider a = cs[i], b = cs[j];
					Pair old = contacts.Find(x => !x.matched && ((ReferenceEquals(x.a, a) && ReferenceEquals(x.b, b)) || (ReferenceEquals(x.a, b) && ReferenceEquals(x.b, a))));
					if (old != null) old.matched = true;
					now.Add(new Pair { a = a, b = b, ra = rbs[i], rb = rbs[j], ga = a.gameObject, gb = b.gameObject, n = n, p = p,
						trigger = old != null ? old.trigger : a.isTrigger || b.isTrigger });
					fresh.Add(old == null);
				}
			}
			List<Pair> ended = contacts.FindAll(x => !x.matched);
			contacts = now;
			foreach (Pair x in ended) if (x.trigger) Send(x, "Exit", false);
			for (int i = 0; i < now.Count; i++) Send(now[i], fresh[i] ? "Enter" : "Stay", true);
			// Unity does not order collision messages by stage: an exit may follow another pair's stay.
			foreach (Pair x in ended) if (!x.trigger) Send(x, "Exit", false);
		}

		static void Send(Pair x, string stage, bool contact)
		{
			string name = (x.trigger ? "OnTrigger" : "OnCollision") + stage;
			Deliver(name, x.trigger, contact, x.a, x.ra, x.ga, x.b, x.rb, x.gb, x.n, x.p);
			Deliver(name, x.trigger, contact, x.b, x.rb, x.gb, x.a, x.ra, x.ga, -x.n, x.p);
		}

		// Sends to the collider's object and, when it is a child, to its Rigidbody's object.
		static void Deliver(string name, bool trigger, bool contact, Collider self, Rigidbody selfBody, GameObject selfObject,
			Collider other, Rigidbody otherBody, GameObject otherObject, Vector3 n, Vector3 p)
		{
			object arg = other;
			if (!trigger)
				arg = new Collision { gameObject = otherBody != null ? otherBody.gameObject : otherObject,
					contacts = contact ? new[] { new ContactPoint { point = p, normal = n, thisCollider = self, otherCollider = other } } : new ContactPoint[0] };
			GameObject bodyObject = selfBody != null ? selfBody.gameObject : null;
			if (selfObject != null && selfObject.activeInHierarchy) selfObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
			if (bodyObject != null && !ReferenceEquals(bodyObject, selfObject) && bodyObject.activeInHierarchy) bodyObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
		}

		// Overlap test; n is the axis of least penetration (or the centre direction for spheres), pointing towards a.
		static bool Overlap(Collider a, Bounds ba, Collider b, Bounds bb, out Vector3 n, out Vector3 p)
		{
			n = p = Vector3.zero;
			// Colliders other than spheres are tested only by their axis-aligned world bounds in
			// this stub, so a rotated box overlaps wherever its bounds do, unlike Unity, which
			// tests the actual shape.
			if (!ba.Intersects(bb)) return false;
			Vector3 ca, cb;
			float ra, rb;
			bool sa = a.Sphere(out ca, out ra), sb = b.Sphere(out cb, out rb);
			if (sa && sb)
			{
				Vector3 d = ca - cb;
				float m = d.magnitude;
				if (m >= ra + rb) return false;
				n = m > 0f ? d / m : Vector3.up;
				p = cb + n * rb;
				return true;
			}
			if (sa || sb)
			{
				Vector3 c = sa ? ca : cb;
				Bounds box = sa ? bb : ba;
				Vector3 q = Vector3.Min(Vector3.Max(c, box.min), box.max), d = c - q;
				float m = d.magnitude;
				if (m >= (sa ? ra : rb)) return false;
				if (m > 0f) { n = sa ? d / m : -d / m; p = q; return true; }
			}
			Vector3 lo = Vector3.Max(ba.min, bb.min), hi = Vector3.Min(ba.max, bb.max);
			p = (lo + hi) * 0.5f;
			float best = float.MaxValue;
			for (int k = 0; k < 3; k++)
			{
				float up = bb.max[k] - ba.min[k], down = ba.max[k] - bb.min[k];
				if (up < best) { best = up; n = Vector3.zero; n[k] = 1f; }
				if (down < best) { best = down; n = Vector3.zero; n[k] = -1f; }
			}
			return true;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return false;
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				// UseGlobal skips triggers in this stub, unlike Unity, where it follows
				// Physics.queriesHitTriggers, which is on by default, so triggers are hit.
				if (c.isTrigger && queryTriggerInteraction != QueryTriggerInteraction.Collide) continue;
				float t;
				Vector3 n;
				if (c.Cast(origin, d, out t, out n) && t <= maxDistance && (!found || t < hitInfo.distance))
				{
					found = true;
					hitInfo = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c };
				}
			}
			return found;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask, queryTriggerInteraction);
		}
	}
}
