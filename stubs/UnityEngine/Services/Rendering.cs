// Stand-in for Unity's renderers, meshes, materials, textures, sprites, fonts, cameras and projectors (not Unity): they keep their values, nothing is drawn.
namespace UnityEngine
{
	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; shader = source.shader; color = source.color; mainTextureOffset = source.mainTextureOffset; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		Texture2D() { }
		public Texture2D(int width, int height) { }
	}

	public enum FontStyle { Bold = 1 }

	public class Font : Object { }

	public class Sprite : Object
	{
		Sprite() { }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public void Clear() { vertices = new Vector3[0]; colors = new Color[0]; uv = new Vector2[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		bool ownMesh;

		/// <summary>As in Unity: the first read gives this filter its own copy of the shared mesh.</summary>
		public Mesh mesh
		{
			get
			{
				if (!ownMesh)
				{
					Mesh copy = new Mesh();
					// The copy shares the shared mesh's arrays instead of duplicating them, so
					// writing an element through either mesh changes both, unlike Unity, where the
					// copy holds its own data.
					if (sharedMesh != null) { copy.name = sharedMesh.name; copy.vertices = sharedMesh.vertices; copy.colors = sharedMesh.colors; copy.uv = sharedMesh.uv; copy.triangles = sharedMesh.triangles; }
					sharedMesh = copy; ownMesh = true;
				}
				return sharedMesh;
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		bool ownMaterial;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>As in Unity: the first read gives this renderer its own copy of the first material.</summary>
		public Material material
		{
			get
			{
				// The copy keeps the source's name in this stub, whereas Unity appends "
				// (Instance)".
				if (!ownMaterial) { Material m = sharedMaterial; sharedMaterial = m != null ? new Material(m) : new Material((Shader)null); ownMaterial = true; }
				return sharedMaterial;
			}
		}
	}

	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }
	public class LineRenderer : Renderer { }

	public class Projector : Behaviour
	{
		public Material material;
		public float orthographicSize = 10f;
	}

	public class Camera : Behaviour { }
}
