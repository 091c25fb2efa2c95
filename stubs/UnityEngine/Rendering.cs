// Stand-in for Unity's rendering holders (UnityEngine): Renderer family, Material, Shader, Texture, Sprite, Mesh, Camera. No drawing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
	public enum SpriteMeshType { FullRect = 0, Tight = 1 }

	public class Renderer : Component
	{
		[SerializeField] Material[] mMaterials = new Material[0];
		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public int sortingOrder { get; set; }
		/// <summary>
		/// True whenever the renderer is enabled and active, unlike Unity, where isVisible is true
		/// only while some camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// A zero-size box at the transform position, unlike Unity, which gives the world bounds of
		/// the drawn geometry.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Material sharedMaterial { get { return mMaterials.Length > 0 ? mMaterials[0] : null; } set { if (mMaterials.Length == 0) mMaterials = new Material[1]; mMaterials[0] = value; } }
		public Material material
		{
			get
			{
				// Unity's material getter gives the renderer its own copy of the shared material
				// on first use. This stub hands back the shared material itself and makes a new
				// one only when the slot is empty, so changes reach every renderer sharing it.
				if (mMaterials.Length == 0 || mMaterials[0] == null) sharedMaterial = new Material((Shader)null);
				return mMaterials[0];
			}
			set { sharedMaterial = value; }
		}
		public Material[] materials { get { return (Material[])mMaterials.Clone(); } set { mMaterials = value ?? new Material[0]; } }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		internal override void FillPlaceholder() { if (sprite == null) sprite = Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f)); }
	}
	public class LineRenderer : Renderer
	{
		readonly List<Vector3> mPositions = new List<Vector3>();
		public Color startColor { get; private set; } = Color.white;
		public Color endColor { get; private set; } = Color.white;
		public float startWidth { get; private set; } = 1f;
		public float endWidth { get; private set; } = 1f;
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		/// <summary>
		/// The list grows to fit any index here, whereas Unity reports an error for an index past
		/// positionCount.
		/// </summary>
		public void SetPosition(int index, Vector3 p) { while (mPositions.Count <= index) mPositions.Add(Vector3.zero); mPositions[index] = p; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Every name gives a new Shader here; Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public int renderQueue { get; set; } = 2000;
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> mProps = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
		public Material(Material source) { if (source != null) { shader = source.shader; name = source.name; mRenderQueue = source.mRenderQueue; foreach (var kv in source.mProps) mProps[kv.Key] = kv.Value; } }
		public Shader shader { get; set; }
		int mRenderQueue = -1;
		public int renderQueue { get { return mRenderQueue >= 0 ? mRenderQueue : shader != null ? shader.renderQueue : 2000; } set { mRenderQueue = value; } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return mProps.TryGetValue("_Color", out object v) ? (Color)v : Color.white; } set { mProps["_Color"] = value; } }
		public void SetColor(string n, Color c) { mProps[n] = c; }
		public void SetFloat(string n, float f) { mProps[n] = f; }
		public float GetFloat(string n) { return mProps.TryGetValue(n, out object v) && v is float f ? f : 0f; }
		public void SetInt(string n, int i) { mProps[n] = (float)i; }
		public int GetInt(string n) { return (int)GetFloat(n); }
		public void SetTexture(string n, Texture t) { mProps[n] = t; }
		public Texture GetTexture(string n) { return mProps.TryGetValue(n, out object v) ? v as Texture : null; }
		internal override Object CloneAsset() { return new Material(this); }
	}

	public class Texture : Object
	{
		internal int mWidth, mHeight;
		public virtual int width { get { return mWidth; } set { mWidth = value; } }
		public virtual int height { get { return mHeight; } set { mHeight = value; } }
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
	}
	public class Texture2D : Texture
	{
		byte[] mEncoded;
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { mWidth = width; mHeight = height; this.format = format; }
		// Keeps the bytes and reads the size from a PNG or JPEG header.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			mEncoded = (byte[])data.Clone();
			int w = 0, h = 0;
			if (data[0] == 0x89 && data[1] == (byte)'P') { w = BE(data, 16); h = BE(data, 20); }
			else if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 8 < data.Length;)
				{
					if (data[i] != 0xFF) { i++; continue; }
					byte m = data[i + 1];
					int len = (data[i + 2] << 8) | data[i + 3];
					if (m >= 0xC0 && m <= 0xC3) { h = (data[i + 5] << 8) | data[i + 6]; w = (data[i + 7] << 8) | data[i + 8]; break; }
					i += 2 + len;
				}
			}
			else return false;
			mWidth = w > 0 ? w : 8; mHeight = h > 0 ? h : 8;
			return true;
		}
		static int BE(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "Sprite" }; }
	}

	public sealed class Mesh : Object
	{
		public Mesh() { name = ""; }
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}
	public class MeshFilter : Component
	{
		[SerializeField] Mesh mMesh;
		public Mesh sharedMesh { get { return mMesh; } set { mMesh = value; } }
		public Mesh mesh { get { if (mMesh == null) mMesh = new Mesh(); return mMesh; } set { mMesh = value; } }
		// A placeholder's mesh stands in for the scene's with a unit quad (4 vertices, 2 triangles).
		internal override void FillPlaceholder()
		{
			if (mMesh != null) return;
			mMesh = new Mesh
			{
				name = name,
				vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) },
				uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) },
				triangles = new[] { 0, 2, 1, 2, 3, 1 },
			};
			mMesh.RecalculateBounds();
		}
	}

	// Orthographic cameras: screen <-> viewport <-> world through the camera's transform.
	public class Camera : Behaviour
	{
		static readonly List<Camera> sCameras = new List<Camera>();
		public Camera() { sCameras.Add(this); }
		static List<Camera> Live()
		{
			sCameras.RemoveAll(c => c.mDestroyed);
			var l = new List<Camera>();
			foreach (Camera c in sCameras) if (c.mGameObject != null && c.mEnabled && c.mGameObject.activeInHierarchy) l.Add(c);
			l.Sort((a, b) => a.depth.CompareTo(b.depth));
			return l;
		}
		// With no tagged camera, the game's own ask gets the scene's main camera as a placeholder "Main Camera" (GameObject.Find's rule).
		public static Camera main
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				foreach (Camera c in Live()) if (c.gameObject.CompareTag("MainCamera")) return c;
				GameObject g = EngineHost.FindScenePlaceholder("Main Camera", System.Reflection.Assembly.GetCallingAssembly());
				if (g == null || !g.mPlaceholder) return null;
				g.tag = "MainCamera";
				return g.GetComponent<Camera>();
			}
		}
		/// <summary>
		/// The live camera with the lowest depth, unlike Unity, where current is the camera that is
		/// rendering and is null outside rendering.
		/// </summary>
		public static Camera current { get { var l = Live(); return l.Count > 0 ? l[0] : null; } }
		public static Camera[] allCameras { get { return Live().ToArray(); } }
		public float depth { get; set; }
		public float orthographicSize { get; set; } = 1f;
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = Color.black;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		Rect PixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		public float pixelWidth { get { return PixelRect.width; } }
		public float pixelHeight { get { return PixelRect.height; } }
		public float aspect { get { Rect p = PixelRect; return p.height > 0 ? p.width / p.height : 1f; } }
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = orthographicSize;
			return transform.position + transform.rotation * new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float h = orthographicSize == 0f ? 1f : orthographicSize;
			return new Vector3((local.x / (h * aspect) + 1f) * 0.5f, (local.y / h + 1f) * 0.5f, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { Rect p = PixelRect; return ViewportToWorldPoint(new Vector3((s.x - p.x) / p.width, (s.y - p.y) / p.height, s.z)); }
		public Vector3 WorldToScreenPoint(Vector3 w) { Rect p = PixelRect; Vector3 v = WorldToViewportPoint(w); return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z); }
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), transform.forward); }
	}

	/// <summary>
	/// Always false here; Unity tests the point against the element's screen area.
	/// </summary>
	public class GUIElement : Behaviour { public bool HitTest(Vector3 screenPosition, Camera camera) { return false; } }
	public sealed class GUITexture : GUIElement { public Rect pixelInset { get; set; } }
}
