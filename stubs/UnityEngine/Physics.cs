// Stand-in for the Unity engine (UnityEngine.Collider, BoxCollider, SphereCollider, Rigidbody, Physics): box/sphere shapes with world bounds, trigger messages and raycasts; nothing is simulated.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// The Rigidbody on this object or the nearest parent.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.m_Parent)
				{
					Rigidbody r = t.m_GameObject.GetComponent<Rigidbody>();
					if ((object)r != null) return r;
				}
				return null;
			}
		}

		// World-space axis-aligned box around the shape.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float d;
			Vector3 n;
			if (!Hit(ray, out d, out n) || d > distance) return false;
			hitInfo.point = ray.GetPoint(d);
			hitInfo.normal = n;
			hitInfo.distance = d;
			hitInfo.collider = this;
			return true;
		}

		/// <summary>
		/// The ray is tested against the axis-aligned world box, so a rotated BoxCollider is hit on
		/// the larger box around it, and a ray that starts inside the box hits at distance 0. Unity
		/// tests the oriented box, and its Physics.Raycast does not detect a collider that the ray
		/// starts inside.
		/// </summary>
		internal virtual bool Hit(Ray ray, out float distance, out Vector3 normal)
		{
			// Ray against the world box (slab method); a ray starting inside hits at distance 0.
			Bounds b = bounds;
			Vector3 lo = b.min, hi = b.max, o = ray.origin, dir = ray.direction;
			float tmin = 0f, tmax = float.MaxValue;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1E-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) { distance = 0f; return false; }
					continue;
				}
				float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
				float s = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
				if (t1 > tmin) { tmin = t1; normal = Vector3.zero; normal[i] = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) { distance = 0f; return false; }
			}
			distance = tmin;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 h = size * 0.5f;
				Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
				return b;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }

		internal float worldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}

		public override Bounds bounds { get { float r = worldRadius; return new Bounds(worldCenter, new Vector3(r, r, r) * 2f); } }

		/// <summary>
		/// A ray that starts inside the sphere hits at distance 0 here, whereas Unity's
		/// Physics.Raycast ignores a collider that contains the ray's origin.
		/// </summary>
		internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 c = worldCenter, oc = ray.origin - c;
			float r = worldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
			float disc = b * b - q;
			distance = 0f;
			normal = Vector3.zero;
			if (disc < 0f || (q > 0f && b > 0f)) return false;
			distance = Math.Max(0f, -b - (float)Math.Sqrt(disc));
			normal = (ray.GetPoint(distance) - c).normalized;
			return true;
		}
	}

	/// <summary>
	/// velocity is only stored: nothing moves the object or applies gravity, unlike Unity, which
	/// integrates a non-kinematic body at each physics step.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		internal static HashSet<long> s_Overlaps = new HashSet<long>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }

		// The nearest hit among enabled colliders on active objects whose layer is in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (RaycastHit h in RaycastAll(ray, distance, layerMask))
				if (!any || h.distance < hitInfo.distance) { hitInfo = h; any = true; }
			return any;
		}

		static List<RaycastHit> RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders())
			{
				RaycastHit h;
				if ((layerMask & (1 << c.m_GameObject.layer)) != 0 && c.Raycast(ray, out h, distance)) hits.Add(h);
			}
			return hits;
		}

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.s_Objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
					if (c is Collider && ((Collider)c).enabled) list.Add((Collider)c);
			}
			return list;
		}

		// A collider's world shape for this frame.
		struct Shape { public Collider C; public Rigidbody Body; public Bounds Box; public SphereCollider Sphere; public Vector3 Center; public float Radius; }

		static bool Overlap(Shape a, Shape b)
		{
			if ((object)a.Sphere != null && (object)b.Sphere != null)
			{
				float r = a.Radius + b.Radius;
				return (a.Center - b.Center).sqrMagnitude <= r * r;
			}
			if ((object)a.Sphere == null && (object)b.Sphere == null) return a.Box.Intersects(b.Box);
			Shape s = (object)a.Sphere != null ? a : b;
			Bounds box = (object)a.Sphere != null ? b.Box : a.Box;
			Vector3 p = Vector3.Max(box.min, Vector3.Min(box.max, s.Center));
			return (p - s.Center).sqrMagnitude <= s.Radius * s.Radius;
		}

		// Sends OnTriggerEnter(other) to both objects of each pair that starts to overlap (at least one side needs a Rigidbody).
		internal static void CheckTriggers()
		{
			// Every overlapping pair counts, since there is no trigger flag here, and only
			// OnTriggerEnter is sent. Unity needs one collider of the pair to be a trigger, and it
			// also sends OnTriggerStay and OnTriggerExit.
			List<Collider> cs = Colliders();
			Shape[] sh = new Shape[cs.Count];
			for (int i = 0; i < cs.Count; i++)
			{
				Collider c = cs[i];
				sh[i].C = c;
				sh[i].Body = c.attachedRigidbody;
				sh[i].Sphere = c as SphereCollider;
				if ((object)sh[i].Sphere != null) { sh[i].Center = sh[i].Sphere.worldCenter; sh[i].Radius = sh[i].Sphere.worldRadius; }
				else sh[i].Box = c.bounds;
			}
			HashSet<long> now = new HashSet<long>();
			List<Collider> entered = new List<Collider>();
			for (int i = 0; i < sh.Length; i++)
			{
				if ((object)sh[i].Body == null) continue;
				for (int j = 0; j < sh.Length; j++)
				{
					// each pair once: skip the other body's turn and colliders of the same body
					if (((object)sh[j].Body != null && j <= i) || (object)sh[i].Body == sh[j].Body || !Overlap(sh[i], sh[j])) continue;
					int a = Math.Min(cs[i].m_Id, cs[j].m_Id), b = Math.Max(cs[i].m_Id, cs[j].m_Id);
					long key = ((long)a << 32) | (uint)b;
					now.Add(key);
					if (!s_Overlaps.Contains(key)) { entered.Add(cs[i]); entered.Add(cs[j]); }
				}
			}
			s_Overlaps = now;
			for (int i = 0; i < entered.Count; i += 2)
			{
				Trigger(entered[i], entered[i + 1]);
				Trigger(entered[i + 1], entered[i]);
			}
		}

		static void Trigger(Collider self, Collider other)
		{
			if (self.m_Destroyed || other.m_Destroyed) return;
			self.m_GameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
			Rigidbody r = self.attachedRigidbody;
			if ((object)r != null && (object)r.m_GameObject != self.m_GameObject)
				r.m_GameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
