// Stand-in for the Unity engine's API: renderers, materials, shaders, textures, sprites, fonts, meshes and cameras as plain data holders (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { Default = 7 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2 }

    // Shader property names <-> ids, shared by Shader.PropertyToID, Material and MaterialPropertyBlock.
    internal static class PropIds
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        public static int Get(string name) { lock (s_ids) { if (!s_ids.TryGetValue(name ?? "", out int id)) s_ids[name ?? ""] = id = s_ids.Count + 1; return id; } }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_byName = new Dictionary<string, Shader>();
        internal static readonly Dictionary<int, object> s_globals = new Dictionary<int, object>();
        public Shader() { }
        /// <summary>
        /// Always true in this stub, unlike Unity, which reports whether the shader can run on the
        /// current hardware.
        /// </summary>
        public bool isSupported => true;
        public int renderQueue { get; set; } = 2000;
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            // Any non-empty name yields a shader, created and cached on first request, so this
            // never returns null for an unknown name the way Unity does.
            lock (s_byName) { if (!s_byName.TryGetValue(name, out var s) || s == null) s_byName[name] = s = new Shader { name = name }; return s; }
        }
        public static int PropertyToID(string name) => PropIds.Get(name);
        public static void SetGlobalColor(string name, Color c) => s_globals[PropIds.Get(name)] = c;
        public static void SetGlobalVector(string name, Vector4 v) => s_globals[PropIds.Get(name)] = v;
        public static void SetGlobalTexture(string name, Texture t) => s_globals[PropIds.Get(name)] = t;
    }

    // Property store of a Material or MaterialPropertyBlock.
    internal class PropertySheet
    {
        internal readonly Dictionary<int, object> props = new Dictionary<int, object>();
        internal T Get<T>(int id, T def) => props.TryGetValue(id, out var v) && v is T t ? t : def;
        internal void CopyFrom(PropertySheet o) { props.Clear(); foreach (var kv in o.props) props[kv.Key] = kv.Value; }
    }

    public class Material : Object
    {
        internal readonly PropertySheet sheet = new PropertySheet();
        int m_renderQueue = -1;
        public Material() { shader = Shader.Find("Standard"); }
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            shader = source.shader; name = source.name; sheet.CopyFrom(source.sheet); m_renderQueue = source.m_renderQueue;
        }
        public Shader shader { get; set; }
        public int renderQueue { get => m_renderQueue >= 0 ? m_renderQueue : shader != null ? shader.renderQueue : 2000; set => m_renderQueue = value; }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        /// <summary>
        /// True only after a value was set for this name on this material; Unity instead answers
        /// whether the shader declares the property, set or not.
        /// </summary>
        public bool HasProperty(string name) => sheet.props.ContainsKey(PropIds.Get(name));
        public void SetColor(string name, Color c) => sheet.props[PropIds.Get(name)] = c;
        public Color GetColor(string name) => GetColor(PropIds.Get(name));
        public Color GetColor(int id) => sheet.props.TryGetValue(id, out var v) ? v is Color c ? c : v is Vector4 w ? (Color)w : Color.white : Color.white;
        public void SetFloat(string name, float f) => sheet.props[PropIds.Get(name)] = f;
        public float GetFloat(string name) => sheet.Get(PropIds.Get(name), 0f);
        public void SetVector(string name, Vector4 v) => sheet.props[PropIds.Get(name)] = v;
        public void SetVector(int id, Vector4 v) => sheet.props[id] = v;
        public void SetTexture(string name, Texture t) => sheet.props[PropIds.Get(name)] = t;
        public Texture GetTexture(string name) => sheet.Get<Texture>(PropIds.Get(name), null);
        public void SetTextureOffset(string name, Vector2 v) => sheet.props[PropIds.Get(name + "_ST.offset")] = v;
        public void SetTextureScale(string name, Vector2 v) => sheet.props[PropIds.Get(name + "_ST.scale")] = v;
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertySheet sheet = new PropertySheet();
        public void Clear() => sheet.props.Clear();
        public void SetColor(string name, Color c) => sheet.props[PropIds.Get(name)] = c;
        public void SetColor(int id, Color c) => sheet.props[id] = c;
        public void SetFloat(string name, float f) => sheet.props[PropIds.Get(name)] = f;
    }

    public class Texture : Object
    {
        [SerializeField] internal int m_Width = 2, m_Height = 2;
        public Texture() { }
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_pixels;
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) { m_Width = width; m_Height = height; this.format = format; mipmapCount = mipmap ? 1 + (int)MathF.Log2(Math.Max(1, Math.Max(width, height))) : 1; }
        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }
        public override int width { get => m_Width; set => throw new Exception("not settable"); }
        public override int height { get => m_Height; set => throw new Exception("not settable"); }
        static Texture2D s_white;
        public static Texture2D whiteTexture => s_white ??= Filled("UnityWhite", new Color32(255, 255, 255, 255));
        static Texture2D Filled(string n, Color32 c) { var t = new Texture2D(4, 4) { name = n }; var p = new Color32[16]; Array.Fill(p, c); t.SetPixels32(p); return t; }
        Color32[] Px => m_pixels ??= new Color32[m_Width * m_Height];
        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge pixel here, whatever wrapMode
        /// says, while Unity repeats them when wrapMode is Repeat.
        /// </summary>
        int Idx(int x, int y) => Math.Clamp(y, 0, m_Height - 1) * m_Width + Math.Clamp(x, 0, m_Width - 1);
        public Color GetPixel(int x, int y) => Px.Length == 0 ? default : Px[Idx(x, y)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) Px[y * m_Width + x] = c; }
        public Color[] GetPixels() { var p = Px; var r = new Color[p.Length]; for (int i = 0; i < p.Length; i++) r[i] = p[i]; return r; }
        public void SetPixels(int x, int y, int w, int h, Color[] colors) { for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]); }
        public void SetPixels32(Color32[] colors) { var p = Px; Array.Copy(colors, p, Math.Min(p.Length, colors.Length)); }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture() : this(256, 256, 24) { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_Width = width; m_Height = height; this.depth = depth; this.format = format; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public void Release() { }
        /// <summary>
        /// Always allocates a new texture; Unity hands back a pooled one when a matching temporary
        /// is free.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer" };
        public static void ReleaseTemporary(RenderTexture temp) { temp?.Release(); }
    }

    public sealed class Sprite : Object
    {
        public Sprite() { }
        /// <summary>
        /// Nothing in this stub ever sets it, so it is always null, while a Unity sprite reports
        /// the texture it was made from.
        /// </summary>
        public Texture2D texture { get; private set; }
    }

    public sealed class Font : Object { }

    public sealed class Mesh : Object
    {
        public Mesh() { }
        Vector3[] m_vertices = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])m_vertices.Clone(); set => m_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        /// <summary>
        /// Unlike vertices, these getters return the stored array itself, so changing an element
        /// changes the mesh; Unity returns a fresh copy from each get.
        /// </summary>
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        /// <summary>
        /// There is no check here that indices are below vertexCount or that the length is a
        /// multiple of three; Unity rejects such arrays with an error.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public int subMeshCount { get; set; } = 1;
        public int vertexCount => m_vertices.Length;
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { bounds = default; return; }
            Vector3 lo = m_vertices[0], hi = m_vertices[0];
            foreach (var v in m_vertices) { lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v); }
            var b = new Bounds(); b.SetMinMax(lo, hi); bounds = b;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        // A mesh instance belongs to the filter that made it (so a clone of this filter makes its own).
        static readonly ConditionalWeakTable<Mesh, MeshFilter> s_owner = new ConditionalWeakTable<Mesh, MeshFilter>();
        public Mesh mesh
        {
            get
            {
                if (sharedMesh != null && s_owner.TryGetValue(sharedMesh, out var o) && o == this) return sharedMesh;
                var m = sharedMesh == null ? new Mesh() : CloneMesh(sharedMesh);
                s_owner.AddOrUpdate(m, this); sharedMesh = m; return m;
            }
            set { sharedMesh = value; if (value != null) s_owner.AddOrUpdate(value, this); }
        }
        static Mesh CloneMesh(Mesh s) => new Mesh { name = s.name + " Instance", vertices = s.vertices, normals = s.normals, tangents = s.tangents, uv = s.uv, uv2 = s.uv2, colors = s.colors, triangles = s.triangles, bounds = s.bounds, subMeshCount = s.subMeshCount };
    }

    public class Renderer : Component
    {
        [SerializeField] internal Material[] m_Materials;
        MaterialPropertyBlock m_block;
        // An instanced material belongs to the renderer that made it (so a clone of this renderer makes its own).
        static readonly ConditionalWeakTable<Material, Renderer> s_owner = new ConditionalWeakTable<Material, Renderer>();
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public bool useLightProbes { get; set; }

        Material[] Mats => m_Materials ??= new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
        public Material sharedMaterial { get => Mats.Length > 0 ? Mats[0] : null; set { if (Mats.Length == 0) m_Materials = new[] { value }; else m_Materials[0] = value; } }
        public Material[] sharedMaterials { get => (Material[])Mats.Clone(); set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        public Material material
        {
            get { Instance(); return Mats.Length > 0 ? Mats[0] : null; }
            set { sharedMaterial = value; Own(value); }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])Mats.Clone(); }
            set { sharedMaterials = value; foreach (var m in Mats) Own(m); }
        }
        void Own(Material m) { if (m != null) s_owner.AddOrUpdate(m, this); }
        void Instance()
        {
            var m = Mats;
            for (int i = 0; i < m.Length; i++)
                if (m[i] != null && !(s_owner.TryGetValue(m[i], out var o) && o == this)) { m[i] = new Material(m[i]) { name = m[i].name + " (Instance)" }; Own(m[i]); }
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.Clear(); if (m_block != null) dest.sheet.CopyFrom(m_block.sheet); }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { if (properties == null) m_block = null; else { m_block = new MaterialPropertyBlock(); m_block.sheet.CopyFrom(properties.sheet); } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];
        public int positionCount { get => m_positions.Length; set => Array.Resize(ref m_positions, Math.Max(0, value)); }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetPosition(int index, Vector3 position) => m_positions[index] = position;
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public bool autodestruct { get; set; }
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public TransparencySortMode transparencySortMode { get; set; }
        float? m_aspect;
        public float aspect { get => m_aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => m_aspect = value; }
        float TargetW => targetTexture != null ? targetTexture.width : Screen.width;
        float TargetH => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect { get => new Rect(rect.x * TargetW, rect.y * TargetH, rect.width * TargetW, rect.height * TargetH); set => rect = new Rect(value.x / TargetW, value.y / TargetH, value.width / TargetW, value.height / TargetH); }
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;

        public static Camera main
        {
            // Scans every camera on each call and returns the first one tagged MainCamera, without
            // skipping disabled ones as Unity does.
            get { foreach (var o in FindObjectsOfType(typeof(Camera))) if (o is Camera c && c.gameObject.CompareTag("MainCamera")) return c; return null; }
        }
        public static Camera[] allCameras
        {
            // Includes disabled cameras, unlike Unity, which lists only enabled ones; the list is
            // sorted by depth, ascending.
            get { var l = new List<Camera>(); foreach (var o in FindObjectsOfType(typeof(Camera))) l.Add((Camera)o); l.Sort((a, b) => a.depth.CompareTo(b.depth)); return l.ToArray(); }
        }

        // Camera space: +z looks forward, like the camera's transform (scale ignored).
        Vector3 Pos => transform != null ? transform.position : Vector3.zero;
        Quaternion Rot => transform != null ? transform.rotation : Quaternion.identity;
        float HalfH(float z) => orthographic ? orthographicSize : MathF.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * z;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var c = Quaternion.Inverse(Rot) * (p - Pos);
            float h = HalfH(c.z), w = h * aspect;
            if (h == 0) return new Vector3(0.5f, 0.5f, c.z);
            return new Vector3(0.5f + c.x / (2f * w), 0.5f + c.y / (2f * h), c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfH(v.z), w = h * aspect;
            var c = new Vector3((v.x - 0.5f) * 2f * w, (v.y - 0.5f) * 2f * h, v.z);
            return Pos + Rot * c;
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3(r.width != 0 ? (s.x - r.x) / r.width : 0, r.height != 0 ? (s.y - r.y) / r.height : 0, s.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic) { var o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)); return new Ray(o, Rot * Vector3.forward); }
            // Perspective rays start at the camera position here, whereas Unity's start on the
            // near clip plane; both point through the same viewport spot.
            var n = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
            return new Ray(Pos, n - Pos);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
    }


    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
    }
    public sealed class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
    }

    public sealed class Graphics
    {
        /// <summary>
        /// Both Blit overloads do nothing in this stub, so dest keeps its contents, unlike Unity,
        /// which copies source into dest, through mat when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
