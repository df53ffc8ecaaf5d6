// Stand-in for the Unity engine's rendering types (Renderer, MeshRenderer, MeshFilter, Mesh, Material, Shader, Texture, Texture2D): they keep what the code sets and reads; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_SharedMaterial;
		bool m_Instanced;
		public bool castShadows = true;
		public bool receiveShadows = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; m_Instanced = false; } }

		// This renderer's own copy of its material, made on first use (as Unity does).
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					m_SharedMaterial = (object)m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material((Shader)null);
					m_Instanced = true;
				}
				return m_SharedMaterial;
			}
			set { m_SharedMaterial = value; m_Instanced = true; }
		}

		// World box of the mesh in the MeshFilter beside it (a point at the position without one).
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Transform t = transform;
				if ((object)f == null || (object)f.sharedMesh == null) return new Bounds(t.position, Vector3.zero);
				Bounds m = f.sharedMesh.bounds;
				Bounds b = new Bounds(t.TransformPoint(m.center), Vector3.zero);
				Vector3 lo = m.min, hi = m.max;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z)));
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// mesh returns the shared mesh itself, unlike Unity, whose MeshFilter.mesh makes a copy on
		/// first access so that edits leave the shared asset alone.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Mesh : Object
	{
		/// <summary>
		/// These arrays are kept and returned as the same objects, so editing an element changes
		/// the mesh, whereas Unity copies them on every get and set.
		/// </summary>
		public Vector3[] vertices;
		public Vector3[] normals;
		public Vector2[] uv;
		public Color[] colors;
		public int[] triangles;
		public Bounds bounds;

		public void Clear() { vertices = null; normals = null; uv = null; colors = null; triangles = null; }

		public void RecalculateBounds()
		{
			if (vertices == null || vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}

		// Face normals averaged per vertex.
		public void RecalculateNormals()
		{
			if (vertices == null) return;
			Vector3[] n = new Vector3[vertices.Length];
			for (int i = 0; triangles != null && i + 2 < triangles.Length; i += 3)
			{
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				Vector3 f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i].Normalize();
			normals = n;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		// A named placeholder; the same name gives the same shader.
		public static Shader Find(string name)
		{
			Shader s;
			// An unknown name still makes a shader here, whereas Unity's Shader.Find returns null
			// when no shader has that name.
			if (!s_Shaders.TryGetValue(name, out s)) { s = new Shader(); s.name = name; s_Shaders[name] = s; }
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Default"; }

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			name = source.name;
		}

		Material() : this((Shader)null) { }
	}

	public class Texture : Object
	{
		[SerializeField] protected int m_Width = 64, m_Height = 64;

		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		Texture2D() { }
	}
}
