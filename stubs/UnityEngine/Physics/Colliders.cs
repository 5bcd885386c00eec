// Stand-in for UnityEngine's Collider family, CharacterController and Rigidbody: shapes whose world bounds the ray tests use.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionFlags { None = 0, Sides = 1, Below = 4 }

	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return BoxBounds(Vector3.zero, Vector3.one); } }
		protected Bounds BoxBounds(Vector3 center, Vector3 size)
		{
			// the box's half axes in the world (its scale, then its rotation), summed per axis (one walk up the hierarchy each)
			Vector3 h = Vector3.Scale(size * 0.5f, transform.lossyScale);
			Quaternion r = transform.rotation;
			Vector3 ax = r * new Vector3(h.x, 0f, 0f), ay = r * new Vector3(0f, h.y, 0f), az = r * new Vector3(0f, 0f, h.z);
			Vector3 e = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
				Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
			return new Bounds(transform.TransformPoint(center), e * 2f);
		}
		protected float MaxScale { get { Vector3 s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Physics.Hit(this, ray, 0f, maxDistance, out hitInfo);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return BoxBounds(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * radius * MaxScale)); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		public override Bounds bounds
		{
			get
			{
				Vector3 size = Vector3.one * (2f * radius);
				size[direction] = Mathf.Max(height, 2f * radius);
				return BoxBounds(center, size);
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public override Bounds bounds
		{
			get { if (sharedMesh == null || sharedMesh.vertexCount == 0) return base.bounds; Bounds m = sharedMesh.bounds; return BoxBounds(m.center, m.size); }
		}
	}

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }
		public override Bounds bounds
		{
			get
			{
				float s = MaxScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(2f * radius * s, Mathf.Max(height, 2f * radius) * s, 2f * radius * s));
			}
		}
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			CollisionFlags flags = CollisionFlags.None;
			// It does not walk into solid colliders (walls): where its body above the step height would enter one, it slides
			// along the other axis or stops.
			// Another controller's body is round: it slides along it (the part of the motion towards it dropped).
			Vector3 flat = Slide(new Vector3(motion.x, 0f, motion.z));
			motion.x = flat.x;
			motion.z = flat.z;
			if (flat != Vector3.zero && Blocked(flat))
			{
				if (!Blocked(new Vector3(flat.x, 0f, 0f))) motion.z = 0f;
				else if (!Blocked(new Vector3(0f, 0f, flat.z))) motion.x = 0f;
				else { motion.x = 0f; motion.z = 0f; }
				flags = CollisionFlags.Sides;
			}
			if (motion.y < 0f)
			{
				Bounds b = bounds;
				float foot = b.center.y - b.min.y;
				Vector3 origin = new Vector3(b.center.x + motion.x, b.center.y, b.center.z + motion.z);
				RaycastHit hit;
				if (Physics.RaycastIgnoring(this, new Ray(origin, Vector3.down), foot - motion.y, out hit))
				{
					motion.y = -(hit.distance - foot);
					flags |= CollisionFlags.Below;
				}
			}
			transform.position = start + motion;
			isGrounded = (flags & CollisionFlags.Below) != 0;
			collisionFlags = flags;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			return flags;
		}
		Vector3 Slide(Vector3 flat)
		{
			Bounds b = bounds;
			foreach (KeyValuePair<Collider, Bounds> c in Physics.Solids(this))
			{
				if (!(c.Key is CharacterController) || c.Value.min.y >= b.max.y || b.min.y >= c.Value.max.y) continue;
				Vector3 d = b.center - c.Value.center;
				d.y = 0f;
				if ((d + flat).magnitude >= b.extents.x + c.Value.extents.x || Vector3.Dot(flat, d) >= 0f) continue;
				Vector3 n = d.normalized;
				flat -= n * Vector3.Dot(flat, n);
			}
			return flat;
		}
		// Its body above the step height, moved by flat, enters a solid collider (not a controller) it was not already in.
		bool Blocked(Vector3 flat)
		{
			Bounds b = bounds, body = new Bounds();
			body.SetMinMax(new Vector3(b.min.x, b.min.y + stepOffset, b.min.z), b.max);
			Bounds moved = body;
			moved.center += flat;
			foreach (KeyValuePair<Collider, Bounds> c in Physics.Solids(this))
				if (!(c.Key is CharacterController) && Physics.Inside(c.Value, moved) && !Physics.Inside(c.Value, body)) return true;
			return false;
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
	}
}
