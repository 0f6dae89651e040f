// Stand-in for the Unity engine's rendering types (renderers, materials, shaders, textures, meshes, cameras, lights,
// projectors): they hold the values set on them and draw nothing. Cameras project points for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
        public static void SetGlobalFloat(string propertyName, float value) { }
        public static void SetGlobalColor(string propertyName, Color value) { }
        public static void SetGlobalTexture(string propertyName, Texture value) { }
        public static void SetGlobalVector(string propertyName, Vector4 value) { }
        public int renderQueue { get; set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; renderQueue = source.renderQueue; name = source.name;
            foreach (var p in source.m_Props) m_Props[p.Key] = p.Value;
        }
        /// <summary>
        /// The shader source is ignored and the material is left with no shader.
        /// </summary>
        public Material(string contents) { }
        Material() { }

        T Get<T>(string p, T fallback) { object v; return m_Props.TryGetValue(p, out v) && v is T t ? t : fallback; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return Get("_MainTex_ST", Vector2.one); } set { m_Props["_MainTex_ST"] = value; } }
        /// <summary>
        /// Every property counts as present; Unity answers false for one the shader lacks.
        /// </summary>
        public bool HasProperty(string propertyName) { return true; }
        public void SetColor(string propertyName, Color c) { m_Props[propertyName] = c; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetInt(string propertyName, int value) { m_Props[propertyName] = (float)value; }
        public void SetVector(string propertyName, Vector4 v) { m_Props[propertyName] = v; }
        public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
        public void SetTexture(string propertyName, Texture t) { m_Props[propertyName] = t; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_Props[propertyName + "_Offset"] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_Offset", Vector2.zero); }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_Props[propertyName + "_Scale"] = scale; }
        public void CopyPropertiesFromMaterial(Material mat) { foreach (var p in mat.m_Props) m_Props[p.Key] = p.Value; }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width = 1, m_Height = 1;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
        public int anisoLevel;
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        public TextureFormat format;

        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width; m_Height = height; this.format = format;
            m_Pixels = new Color[width * height];
        }
        Color[] Pixels { get { if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) m_Pixels = new Color[m_Width * m_Height]; return m_Pixels; } }
        int Index(int x, int y)
        {
            x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1);
            return y * m_Width + x;
        }
        public Color GetPixel(int x, int y) { return Pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { Pixels[Index(x, y)] = color; }
        /// <summary>
        /// Takes the nearest pixel without blending neighbours, unlike Unity, which interpolates.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_Width), (int)(v * m_Height)); }
        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }
        public Color32[] GetPixels32() { return Array.ConvertAll(Pixels, c => (Color32)c); }
        public void SetPixels32(Color32[] colors) { SetPixels(Array.ConvertAll(colors, c => (Color)c)); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height) { m_Width = width; m_Height = height; m_Pixels = null; return true; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// <summary>
        /// Encoding yields an empty array and LoadImage reads nothing, leaving size and pixels as
        /// they were, where Unity decodes the image and resizes the texture.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
        public bool LoadImage(byte[] data) { return true; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth;
        public RenderTextureFormat format;
        RenderTexture() { } // a render texture asset that a scene or prefab names (blank placeholder)
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public bool Create() { return true; }
        public void Release() { }
        public bool IsCreated() { return true; }
        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Sprite : Object { }

    public class Mesh : Object
    {
        /// <summary>
        /// These are shared arrays, so editing an element changes the mesh in place; Unity's
        /// getters return copies that must be assigned back.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];
        public Bounds bounds;
        public int vertexCount { get { return vertices.Length; } }
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
        public void RecalculateNormals() { }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns the shared mesh itself; Unity gives the filter its own copy on first access.
        /// </summary>
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public Material sharedMaterial;
        public Material[] sharedMaterials = new Material[0];
        public bool castShadows, receiveShadows;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>
        /// Here this means enabled on an active object; in Unity it means some camera sees the
        /// renderer.
        /// </summary>
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public Material material
        {
            // Returns the shared material, creating one when unset; Unity hands out a copy for
            // this renderer, so changes here reach every renderer sharing it.
            get { return sharedMaterial ?? (sharedMaterial = new Material((Shader)null) { name = name }); }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { if (sharedMaterials.Length == 0) sharedMaterials = new[] { material }; return sharedMaterials; }
            set { sharedMaterials = value; if (value.Length > 0) sharedMaterial = value[0]; }
        }
        /// <summary>
        /// Built from position and scale alone, not from the mesh.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
    }
    public class ParticleRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time, startWidth, endWidth; }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        public bool useWorldSpace = true;
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1f, endWidth = 1f;
        public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, value); } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
        public bool orthographic;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = Color.black;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public bool useOcclusionCulling = true;

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindObjects(typeof(Camera)))
                    if (((Camera)o).enabled && ((Camera)o).CompareTag("MainCamera")) return (Camera)o;
                return null;
            }
        }
        /// <summary>
        /// Same as main here; Unity's current is the camera rendering at that moment.
        /// </summary>
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return Array.ConvertAll(FindObjectsOfType(typeof(Camera)), o => (Camera)o); } }

        public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
        public Rect pixelRect { get { return new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight); } set { } }
        float m_Aspect;
        public float aspect { get { return m_Aspect > 0f ? m_Aspect : pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } set { m_Aspect = value; } }

        float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 q = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(q.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, q.z);
            return new Vector3(q.x / (h * aspect) * 0.5f + 0.5f, q.y / h * 0.5f + 0.5f, q.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 q = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * q;
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }
        public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            Vector3 origin = orthographic ? ViewportToWorldPoint(new Vector3(position.x, position.y, 0f)) : transform.position;
            return new Ray(origin, orthographic ? transform.forward : far - origin);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
        public void Render() { }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f, range = 10f, spotAngle = 30f, shadowStrength = 1f;
        public LightShadows shadows;
        public int cullingMask = -1;
    }

    public class Projector : Behaviour
    {
        public Material material;
        public bool orthographic;
        public float orthographicSize = 10f, fieldOfView = 60f, nearClipPlane = 0.1f, farClipPlane = 100f;
        public int ignoreLayers;
    }

    public class Canvas : Behaviour { public int sortingOrder; }
}
