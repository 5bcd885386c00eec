// Stand-in for UnityEngine's Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter and Mesh: data holders.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_Material;
		Material[] m_Materials;
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		/// <summary>
		/// Unity's isVisible needs some camera to render it; this stub only checks enabled and
		/// active.
		/// </summary>
		public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; if (m_Materials != null && m_Materials.Length > 0) m_Materials[0] = value; }
		}
		public Material material
		{
			// Unity returns a per-renderer copy of the shared material; this stub returns the
			// shared one itself.
			get { if (m_Material == null) sharedMaterial = new Material((Shader)null); return m_Material; }
			set { sharedMaterial = value; }
		}
		public Material[] sharedMaterials
		{
			get { if (m_Materials == null) m_Materials = m_Material != null ? new Material[] { m_Material } : new Material[0]; return m_Materials; }
			set { m_Materials = value; m_Material = value != null && value.Length > 0 ? value[0] : null; }
		}
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public override Bounds bounds
		{
			get { return sharedMesh != null ? new Bounds(transform.TransformPoint(sharedMesh.bounds.center), Vector3.Scale(sharedMesh.bounds.size, transform.lossyScale)) : base.bounds; }
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public int vertexCount { get { return vertices.Length; } }
		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices) b.Encapsulate(v);
				return b;
			}
		}
	}
}
