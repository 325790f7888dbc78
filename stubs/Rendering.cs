// Stands in for the engine's meshes, renderers, materials, shaders, textures, particles and draw calls; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	// The arrays are copied in and out, as the engine does.
	public sealed class Mesh : Object
	{
		internal Vector3[] m_Vertices = new Vector3[0];
		internal int[] m_Triangles = new int[0];
		Vector2[] m_UV = new Vector2[0];
		internal Object owner; // the MeshFilter whose own copy this is

		public Mesh() { }

		internal Mesh(Mesh source)
		{
			name = source.name + " Instance";
			m_Vertices = (Vector3[])source.m_Vertices.Clone();
			m_Triangles = (int[])source.m_Triangles.Clone();
			m_UV = (Vector2[])source.m_UV.Clone();
			bounds = source.bounds;
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); }
		}

		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set { m_Triangles = (int[])value.Clone(); RecalculateBounds(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = (Vector2[])value.Clone(); }
		}

		public int vertexCount { get { return m_Vertices.Length; } }

		public Bounds bounds { get; set; }

		public void RecalculateBounds()
		{
			var b = new Bounds(m_Vertices.Length > 0 ? m_Vertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

		// The first get gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (m_Mesh != null && m_Mesh.owner != this) m_Mesh = new Mesh(m_Mesh) { owner = this };
				return m_Mesh;
			}
			set
			{
				m_Mesh = value;
				if (value != null) value.owner = this;
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_Material;

		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }

		// The first get gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (m_Material != null && m_Material.owner != this) m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)", owner = this };
				return m_Material;
			}
		}

		// The MeshFilter's mesh bounds in world space; without a mesh, a point at the position.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter == null || filter.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				return WorldBounds(filter.sharedMesh.bounds, transform);
			}
		}

		// The world box around a local box's eight corners.
		internal static Bounds WorldBounds(Bounds local, Transform t)
		{
			Matrix4x4 m = t.localToWorldMatrix;
			var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(m.MultiplyPoint3x4(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
			return b;
		}
	}

	public sealed class MeshRenderer : Renderer { }

	// Properties are kept by name.
	public class Material : Object
	{
		public Shader shader;
		internal Object owner; // the Renderer whose own copy this is
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		public Material(Shader shader) { this.shader = shader; }

		// Shader source: the shader takes the quoted name after "Shader".
		public Material(string contents)
		{
			int a = contents.IndexOf('"') + 1, b = a > 0 ? contents.IndexOf('"', a) : -1;
			shader = new Shader(b > a ? contents.Substring(a, b - a) : "");
			name = shader.name;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
		}

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }

		// White until set.
		public Color GetColor(string propertyName)
		{
			Color c;
			return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		// Nothing is drawn, so textures and their offsets are not kept.
		public void SetTexture(string propertyName, Texture texture) { }

		public void SetTextureOffset(string propertyName, Vector2 offset) { }

		// A pass can be set when the material has a supported shader.
		public bool SetPass(int pass) { return shader != null && shader.isSupported && pass >= 0; }
	}

	public sealed class Shader : Object
	{
		public static int globalMaximumLOD = int.MaxValue;
		public bool isSupported = true;

		internal Shader(string name) { this.name = name; }

		public static Shader Find(string name) { return new Shader(name); }

		public static void SetGlobalFloat(string propertyName, float value) { }
	}

	public class Texture : Object
	{
		// Host placeholder: a name and a size, no pixels.
		public Texture(string name, int width = 256, int height = 256)
		{
			this.name = name;
			this.width = width;
			this.height = height;
		}

		public int width { get; }

		public int height { get; }
	}

	public enum RenderTextureFormat { Depth = 1 }

	public sealed class RenderTexture : Texture
	{
		static readonly List<RenderTexture> s_Free = new List<RenderTexture>();
		public int depth;

		public RenderTexture(int width, int height, int depth) : base("RenderTexture", width, height) { this.depth = depth; }

		// A released one of that size when there is one, else a new one.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
		{
			RenderTexture rt = s_Free.Find(t => t.width == width && t.height == height && t.depth == depthBuffer);
			if (rt == null) return new RenderTexture(width, height, depthBuffer);
			s_Free.Remove(rt);
			return rt;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !s_Free.Contains(temp)) s_Free.Add(temp);
		}

		// Half a texel on Direct3D 9, none elsewhere.
		public Vector2 GetTexelOffset()
		{
			return SystemInfo.graphicsDeviceVersion.Contains("Direct3D 9") ? new Vector2(0.5f / width, 0.5f / height) : Vector2.zero;
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string name, string text)
		{
			this.name = name;
			this.text = text;
		}

		public string text { get; private set; }
	}

	// Emitted particles are only recorded.
	public sealed class ParticleSystem : Component
	{
		public float startSpeed = 5f, startSize = 1f, startLifetime = 5f;
		public Color startColor = Color.white;
		public List<Vector3> emitted = new List<Vector3>(); // the position of each particle emitted

		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color color) { emitted.Add(position); }
	}

	// Nothing is drawn.
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }

		public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { }
	}

	public static class GL
	{
		public const int LINES = 1;

		public static void Begin(int mode) { }

		public static void Color(Color c) { }

		public static void Vertex3(float x, float y, float z) { }

		public static void End() { }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawCube(Vector3 center, Vector3 size) { }

		public static void DrawWireCube(Vector3 center, Vector3 size) { }

		public static void DrawWireSphere(Vector3 center, float radius) { }

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
