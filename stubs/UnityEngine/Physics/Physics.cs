// Stand-in for UnityEngine's Physics and RaycastHit: ray, sphere and line tests against the world bounds of the active, enabled colliders,
// and the trigger messages of overlapping colliders.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		internal static bool Hit(Collider c, Ray ray, float radius, float maxDistance, out RaycastHit hit)
		{
			return Hit(c, c.bounds, ray, radius, maxDistance, out hit);
		}
		static bool Hit(Collider c, Bounds b, Ray ray, float radius, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			b.extents += Vector3.one * radius;
			float d;
			if (!b.IntersectRay(ray, out d) || d > maxDistance) return false;
			Vector3 o = ray.origin, lo = b.min, hi = b.max;	// as in the engine, a ray that starts inside a collider does not hit it
			if (o.x > lo.x && o.x < hi.x && o.y > lo.y && o.y < hi.y && o.z > lo.z && o.z < hi.z) return false;
			Vector3 p = ray.GetPoint(d);
			Vector3 n = Vector3.zero;
			Vector3 rel = p - b.center;
			float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float e = b.extents[i] > 0f ? Mathf.Abs(rel[i]) / b.extents[i] : 1f;
				if (e > best) { best = e; n = Vector3.zero; n[i] = Mathf.Sign(rel[i]); }
			}
			hit.point = p - n * radius;
			hit.normal = n;
			hit.distance = d;
			hit.collider = c;
			return true;
		}

		static List<RaycastHit> Cast(Collider ignore, Ray ray, float radius, float maxDistance, int mask, bool solidOnly = false)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders())
			{
				if (c == ignore || !Object.Alive(c) || c.gameObject.m_asset || !c.enabled || !c.gameObject.activeInHierarchy || ((1 << c.gameObject.layer) & mask) == 0 || (solidOnly && c.isTrigger)) continue;
				RaycastHit h;
				if (Hit(c, c.FrameBounds, ray, radius, maxDistance, out h)) hits.Add(h);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}
		static bool First(List<RaycastHit> hits, out RaycastHit hit)
		{
			hit = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}
		// The scene's colliders, taken again each frame or when objects were made (a map holds hundreds: every ray and every
		// controller's move would look them all up).
		static int s_collidersFrame = -1, s_collidersObjects;
		static Collider[] s_colliders;
		static Collider[] Colliders()
		{
			if (s_collidersFrame != Time.frameCount || s_collidersObjects != Engine.Objects.Count)
			{
				s_collidersFrame = Time.frameCount;
				s_collidersObjects = Engine.Objects.Count;
				List<Collider> all = new List<Collider>();
				foreach (GameObject go in Engine.Objects)
					if (Object.Alive(go)) foreach (Component c in go.m_components) if (c is Collider) all.Add((Collider)c);
				s_colliders = all.ToArray();
			}
			return s_colliders;
		}
		// The solid colliders a character controller meets within near, with their bounds: active, enabled, not triggers, not its
		// own or its children's (taken once a frame: a wall check runs for every controller's every move).
		static int s_solidsFrame = -1, s_solidsObjects;
		static List<Collider> s_solids = new List<Collider>();
		internal static IEnumerable<KeyValuePair<Collider, Bounds>> Solids(Collider self, Bounds near)
		{
			if (s_solidsFrame != Time.frameCount || s_solidsObjects != Engine.Objects.Count)
			{
				s_solidsFrame = Time.frameCount;
				s_solidsObjects = Engine.Objects.Count;
				s_solids.Clear();
				foreach (Collider c in Colliders())
					if (Object.Alive(c) && c.enabled && c.gameObject.activeInHierarchy && !c.isTrigger && !c.gameObject.m_asset) s_solids.Add(c);
			}
			foreach (Collider c in s_solids)
			{
				if (!Object.Alive(c)) continue;
				Bounds b = c.FrameBounds;
				if (!Overlap(b, near)) continue;
				Transform t = c.transform;
				while (t != null && t != self.transform) t = t.parent;
				if (t == null) yield return new KeyValuePair<Collider, Bounds>(c, b);
			}
		}
		internal static bool Inside(Bounds a, Bounds b)	// (strictly: touching is not entering)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
		}
		// What a character controller stands on: solid colliders only (triggers are not ground).
		internal static bool RaycastIgnoring(Collider self, Ray ray, float maxDistance, out RaycastHit hit)
		{
			return First(Cast(self, ray, 0f, maxDistance, DefaultRaycastLayers, true), out hit);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(null, ray, 0f, maxDistance, layerMask), out hitInfo);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(null, ray, 0f, maxDistance, layerMask).ToArray();
		}
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(null, ray, radius, maxDistance, layerMask), out hitInfo);
		}
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask);
		}
		// The physics step's trigger messages, once a frame before Update (as Unity sends them after FixedUpdate): two overlapping
		// active, enabled colliders, one of them a trigger and one moved by a Rigidbody or a CharacterController, send
		// OnTriggerEnter on their first frame together, OnTriggerStay while it lasts and OnTriggerExit when they part, each to the
		// other collider's object and its Rigidbody's object. A collider switched off or destroyed leaves its pairs without a message.
		static Dictionary<long, Collider[]> s_contacts = new Dictionary<long, Collider[]>();

		internal static Rigidbody Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				foreach (Component r in t.m_gameObject.m_components) if (r is Rigidbody && !r.m_destroyed) return (Rigidbody)r;
			return null;
		}
		static bool Live(Collider c) { return Object.Alive(c) && Object.Alive(c.gameObject) && c.enabled && c.gameObject.activeInHierarchy; }
		static void Tell(Collider to, Collider other, string message)
		{
			Engine.Send(to.gameObject, message, other);
			Rigidbody body = Body(to);
			if (body != null && body.m_gameObject != to.m_gameObject) Engine.Send(body.m_gameObject, message, other);
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 d = a.center - b.center, e = a.extents + b.extents;
			return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y && Mathf.Abs(d.z) <= e.z;
		}

		internal static void Step()
		{
			List<Collider> all = new List<Collider>();
			foreach (Collider c in Colliders()) if (Live(c) && !c.gameObject.m_asset) all.Add(c);
			Bounds[] box = new Bounds[all.Count];
			bool[] moved = new bool[all.Count];
			for (int i = 0; i < all.Count; i++) { box[i] = all[i].FrameBounds; moved[i] = all[i].m_moving; }
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < all.Count; i++) {
				if (!moved[i]) continue;
				for (int j = 0; j < all.Count; j++) {
					if (i == j || (moved[j] && j < i) || !(all[i].isTrigger || all[j].isTrigger) || !Overlap(box[i], box[j])) continue;
					if (Body(all[i]) != null && Body(all[i]) == Body(all[j])) continue;
					Collider a = all[i].m_id < all[j].m_id ? all[i] : all[j], b = a == all[i] ? all[j] : all[i];
					now[((long)a.m_id << 32) | (uint)b.m_id] = new[] { a, b };
				}
			}
			foreach (KeyValuePair<long, Collider[]> pair in now) {
				string message = s_contacts.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter";
				Collider a = pair.Value[0], b = pair.Value[1];
				if (Live(a) && Live(b)) Tell(a, b, message);
				if (Live(a) && Live(b)) Tell(b, a, message);
			}
			foreach (KeyValuePair<long, Collider[]> pair in s_contacts) {
				Collider a = pair.Value[0], b = pair.Value[1];
				if (now.ContainsKey(pair.Key) || !Live(a) || !Live(b)) continue;
				Tell(a, b, "OnTriggerExit");
				if (Live(a) && Live(b)) Tell(b, a, "OnTriggerExit");
			}
			s_contacts = now;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask);
		}
	}
}
