// Stand-in for UnityEngine's Collider family, CharacterController and Rigidbody: shapes whose world bounds the ray tests use.
namespace UnityEngine
{
	public enum CollisionFlags { None = 0, Below = 4 }

	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return BoxBounds(Vector3.zero, Vector3.one); } }
		protected Bounds BoxBounds(Vector3 center, Vector3 size)
		{
			Vector3 h = size * 0.5f;
			Bounds b = new Bounds(transform.TransformPoint(center - h), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) != 0 ? -h.x : h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
			return b;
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
			if (motion.y < 0f)
			{
				Bounds b = bounds;
				float foot = b.center.y - b.min.y;
				Vector3 origin = new Vector3(b.center.x + motion.x, b.center.y, b.center.z + motion.z);
				RaycastHit hit;
				if (Physics.RaycastIgnoring(this, new Ray(origin, Vector3.down), foot - motion.y, out hit))
				{
					motion.y = -(hit.distance - foot);
					flags = CollisionFlags.Below;
				}
			}
			transform.position = start + motion;
			isGrounded = flags == CollisionFlags.Below;
			collisionFlags = flags;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
	}
}
