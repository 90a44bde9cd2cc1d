// Stand-in for UnityEngine renderers, materials, meshes, mesh filters, textures, sprites and shaders: data holders, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private Material m_Material;
		[SerializeField] private bool m_Enabled = true;
		// True once m_Material is this renderer's own copy (made by the first read of material).
		private bool m_Instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; m_Instanced = false; }
		}

		public Material material
		{
			get
			{
				if (!m_Instanced && m_Material != null)
				{
					m_Material = new Material(m_Material);
					m_Material.name += " (Instance)";
					m_Instanced = true;
				}
				return m_Material;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Material : Object
	{
		private Color m_Color = Color.white;
		private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_Color = source.m_Color;
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
		}

		public Color color { get { return m_Color; } set { m_Color = value; } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }

		public Texture GetTexture(string name)
		{
			Texture _t;
			return m_Textures.TryGetValue(name, out _t) ? _t : null;
		}
	}

	public class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector3[] m_Normals = new Vector3[0];
		private Color[] m_Colors = new Color[0];
		private Vector2[] m_UV = new Vector2[0];
		private int[] m_Triangles = new int[0];
		private Bounds m_Bounds;

		// Every array is copied on the way in and out, as Unity does.
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
		public int vertexCount { get { return m_Vertices.Length; } }

		// One colour channel is kept; colors32 reads and writes it in bytes.
		public Color32[] colors32
		{
			get
			{
				Color32[] _c = new Color32[m_Colors.Length];
				for (int i = 0; i < _c.Length; i++) _c[i] = m_Colors[i];
				return _c;
			}
			set
			{
				m_Colors = new Color[value.Length];
				for (int i = 0; i < value.Length; i++) m_Colors[i] = value[i];
			}
		}

		// Each vertex gets the normalised sum of the normals of the triangles that use it
		// (clockwise winding faces the viewer, as in Unity).
		public void RecalculateNormals()
		{
			Vector3[] _n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int _a = m_Triangles[i], _b = m_Triangles[i + 1], _c = m_Triangles[i + 2];
				Vector3 _face = Vector3.Cross(m_Vertices[_b] - m_Vertices[_a], m_Vertices[_c] - m_Vertices[_a]);
				_n[_a] += _face;
				_n[_b] += _face;
				_n[_c] += _face;
			}
			for (int i = 0; i < _n.Length; i++) _n[i] = _n[i].normalized;
			m_Normals = _n;
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds();
				return;
			}
			Vector3 _min = m_Vertices[0], _max = m_Vertices[0];
			for (int i = 1; i < m_Vertices.Length; i++)
			{
				_min = Vector3.Min(_min, m_Vertices[i]);
				_max = Vector3.Max(_max, m_Vertices[i]);
			}
			m_Bounds = new Bounds();
			m_Bounds.SetMinMax(_min, _max);
		}

		internal Mesh Copy()
		{
			Mesh _m = new Mesh();
			_m.name = name + " Instance";
			_m.m_Vertices = m_Vertices;
			_m.m_Normals = m_Normals;
			_m.m_Colors = m_Colors;
			_m.m_UV = m_UV;
			_m.m_Triangles = m_Triangles;
			_m.m_Bounds = m_Bounds;
			return _m;
		}
	}

	public class MeshFilter : Component
	{
		[SerializeField] private Mesh m_Mesh;
		// True once m_Mesh belongs to this filter (a copy made by reading mesh, or a mesh assigned to mesh).
		private bool m_Instanced;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; m_Instanced = false; }
		}

		public Mesh mesh
		{
			get
			{
				if (!m_Instanced)
				{
					m_Mesh = m_Mesh != null ? m_Mesh.Copy() : new Mesh();
					m_Instanced = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Instanced = true; }
		}
	}

	public class Texture : Object
	{
		public int width;
		public float mipMapBias;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
	}

	public class Shader : Object
	{
		private Shader()
		{
		}

		// Any shader name is available; nothing is compiled.
		public static Shader Find(string name)
		{
			Shader _s = new Shader();
			_s.name = name;
			return _s;
		}

		// Warming shaders up is a renderer task; there is no renderer here.
		public static void WarmupAllShaders()
		{
		}
	}
}
