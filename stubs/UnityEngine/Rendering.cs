// Stand-in for the Unity engine: cameras with real projection, renderers, materials, textures, sprites and text meshes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0, 0, 1, 1);
		/// <summary>
		/// A plain field that does not follow the transform, unlike Unity's, which is derived from
		/// the camera's transform unless it is set.
		/// </summary>
		public Matrix4x4 worldToCameraMatrix;
		public float near { get => nearClipPlane; set => nearClipPlane = value; }
		public float far { get => farClipPlane; set => farClipPlane = value; }


		public int pixelWidth => Mathf.RoundToInt(Screen.width * rect.width);
		public int pixelHeight => Mathf.RoundToInt(Screen.height * rect.height);
		public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

		// Half the view's height at distance d in front of the camera.
		float HalfHeight(float d) => orthographic ? orthographicSize : d * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 local = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float h = HalfHeight(local.z);
			if (h == 0) h = 1e-6f;
			return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
		public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
		public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3((s.x - rect.x * Screen.width) / pixelWidth, (s.y - rect.y * Screen.height) / pixelHeight, s.z);
		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth + rect.x * Screen.width, v.y * pixelHeight + rect.y * Screen.height, v.z);
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		[SerializeField] Material[] m_materials = { new Material("Default-Material") };
		bool own;
		/// <summary>
		/// This stub checks only enabled and active; Unity's isVisible is true only while some
		/// camera actually renders the object.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Material sharedMaterial { get => m_materials.Length > 0 ? m_materials[0] : null; set { m_materials = new[] { value }; own = false; } }
		// As in Unity, the first use of material(s) gives this renderer its own copies.
		public Material material { get { Own(); return sharedMaterial; } set { m_materials = new[] { value }; own = true; } }
		public Material[] materials { get { Own(); return m_materials; } set { m_materials = value; own = true; } }
		/// <summary>
		/// Copies keep the source's name, unlike Unity, which appends " (Instance)" to an instanced
		/// material's name.
		/// </summary>
		void Own() { if (!own) { m_materials = m_materials.Select(m => m == null ? null : new Material(m)).ToArray(); own = true; } }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	// A text mesh draws through the MeshRenderer Unity puts beside it.
	public sealed class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public TextAnchor anchor;
		public Font font;
		TextMesh() { }
		internal void Attach() { if (gameObject.GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>(); }
	}

	public sealed class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Material(string name) { this.name = name; }
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source) { name = source.name; shader = source.shader; foreach (var p in source.props) props[p.Key] = p.Value; }

		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public int renderQueue = 2000;

		// A blank shader has the properties of Unity's common ones: a texture and a tint.
		public bool HasProperty(string propertyName) => props.ContainsKey(propertyName) || propertyName == "_MainTex" || propertyName == "_Color";
		public Texture GetTexture(string n) => props.TryGetValue(n, out object v) ? (Texture)v : null;
		public void SetTexture(string n, Texture t) => props[n] = t;
		public Vector2 GetTextureOffset(string n) => props.TryGetValue(n + "/offset", out object v) ? (Vector2)v : Vector2.zero;
		public void SetTextureOffset(string n, Vector2 offset) => props[n + "/offset"] = offset;
		public Color GetColor(string n) => props.TryGetValue(n, out object v) ? (Color)v : Color.white;
		public void SetColor(string n, Color c) => props[n] = c;
	}

	public sealed class Shader : Object
	{
		internal Shader(string name) { this.name = name; }
		/// <summary>
		/// Any name gives a new shader in this stub, unlike Unity, which returns null for a shader
		/// it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader(name);
	}

	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }
		// Nothing is drawn into pixels here: a capture of the screen stays blank, like all art.
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		// Takes the size from a PNG header.
		public bool LoadImage(byte[] data)
		{
			// No pixels are decoded and JPG data returns false, unlike Unity, which loads both PNG
			// and JPG images in full.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		/// <summary>
		/// The pivot is kept exactly as given, unlike Unity, which takes it as a fraction of the
		/// rect and reports Sprite.pivot in pixels.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
			new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_mesh;
		public Mesh mesh { get => m_mesh ??= new Mesh(); set => m_mesh = value; }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
	}

	// Old-style glyph info: vert's height is negative (the box runs down from its top).
	public struct CharacterInfo
	{
		public int index;
		public Rect uv, vert;
		public float width;
		public bool flipped;
	}

	// A dynamic font without glyph art: each requested character gets the next cell of a 16x16
	// atlas; half-width characters are half as wide as they are tall.
	public sealed class Font : Object
	{
		readonly Dictionary<char, int> cells = new Dictionary<char, int>();
		public Font() { }
		public Font(string name) { this.name = name; }
		public void RequestCharactersInTexture(string characters)
		{
			foreach (char c in characters) if (!cells.ContainsKey(c)) cells[c] = cells.Count % 256;
		}
		public bool GetCharacterInfo(char ch, out CharacterInfo info)
		{
			info = default;
			if (!cells.TryGetValue(ch, out int cell)) return false;
			float h = 32, w = ch < 0x80 || ch >= 0xFF61 && ch <= 0xFF9F ? h / 2 : h;
			info = new CharacterInfo { index = ch, width = w, vert = new Rect(0, 0, w, -h), uv = new Rect(cell % 16 / 16f, cell / 16 / 16f, 1 / 16f, 1 / 16f) };
			return true;
		}
	}
}
