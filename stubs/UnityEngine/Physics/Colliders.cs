// Stand-in for Unity's Collider, BoxCollider, SphereCollider and Rigidbody (not Unity): world boxes/spheres from the transform; bodies are not simulated.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// World sphere of a SphereCollider; every other shape is its bounds box.
		internal virtual bool Sphere(out Vector3 c, out float r) { c = Vector3.zero; r = 0f; return false; }

		// Ray (unit direction d) against the bounds box: slab test; no hit when the origin is inside.
		internal virtual bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Bounds b = bounds;
			Vector3 lo = b.min, hi = b.max;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			t = 0f; n = Vector3.zero;
			for (int k = 0; k < 3; k++)
			{
				if (System.Math.Abs(d[k]) < 1e-9f) { if (o[k] < lo[k] || o[k] > hi[k]) return false; continue; }
				float t1 = (lo[k] - o[k]) / d[k], t2 = (hi[k] - o[k]) / d[k];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; n = Vector3.zero; n[k] = d[k] > 0f ? -1f : 1f; }
				if (t2 < tmax) tmax = t2;
			}
			if (tmin > tmax || tmin < 0f) return false;
			t = tmin;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		// Axis-aligned box enclosing the eight transformed corners (position, rotation, scale of the hierarchy).
		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(Vector3.zero), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
				return b;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		public override Bounds bounds { get { Vector3 c; float r; Sphere(out c, out r); return new Bounds(c, Vector3.one * (2f * r)); } }

		internal override bool Sphere(out Vector3 c, out float r)
		{
			Vector3 s = transform.lossyScale;
			c = transform.TransformPoint(Vector3.zero);
			r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			return true;
		}

		internal override bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Vector3 c; float r;
			Sphere(out c, out r);
			Vector3 m = o - c;
			float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r, disc = b * b - cc;
			t = 0f; n = Vector3.zero;
			if (cc < 0f || b > 0f || disc < 0f) return false;
			t = -b - Mathf.Sqrt(disc);
			n = (o + d * t - c).normalized;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;

		public Vector3 position { get { return transform.position; } }
		public Quaternion rotation { get { return transform.rotation; } }

		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }
	}
}
