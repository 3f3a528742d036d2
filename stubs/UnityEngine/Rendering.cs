// Part of the stand-in for the Unity engine: textures, materials, meshes, renderers, cameras, GL and Gizmos (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    /// <summary>
    /// Rendering objects keep the values they are given and draw nothing: a texture holds a pixel
    /// array, a material holds a table of values keyed by property name, a renderer copies its
    /// shared material on the first read of material, and a camera computes rays, screen points and
    /// frustum planes from the whole screen with a perspective projection. GL turns quad batches
    /// into records passed to GUI.RecordGL.
    /// </summary>
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>A plain placeholder image: pixels default to the fill colour.</summary>
    public class Texture2D : Texture
    {
        Color[] _pixels;
        public Texture2D(int width, int height) : this(width, height, Color.white) { }
        public Texture2D(int width, int height, Color fill)
        {
            base.width = width;
            base.height = height;
            _pixels = Enumerable.Repeat(fill, Math.Max(1, width * height)).ToArray();
        }
        int Index(int x, int y) => Mathf.Clamp(y, 0, Math.Max(0, height - 1)) * width + Mathf.Clamp(x, 0, Math.Max(0, width - 1));
        /// <summary>Coordinates outside the image are clamped to its edge.</summary>
        public Color GetPixel(int x, int y) => width * height == 0 ? _pixels[0] : _pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color c) { if (width * height > 0) _pixels[Index(x, y)] = c; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public static RenderTexture active { get; set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();
        Shader(string name) { this.name = name; }
        /// <summary>The shader of that name (made on first request).</summary>
        public static Shader Find(string name)
        {
            // An unknown name makes and caches a new shader, so this never returns null, unlike
            // Unity, which returns null for a shader it cannot find.
            if (!_shaders.TryGetValue(name, out Shader s) || !IsAlive(s)) _shaders[name] = s = new Shader(name);
            return s;
        }
    }

    /// <summary>Named colour/float/texture properties; HasProperty answers for the properties it was made with.</summary>
    public class Material : Object
    {
        readonly HashSet<string> _declared = new HashSet<string>();
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>From shader source: the shader is named after its Shader "name", the properties are the "_Name (" entries.</summary>
        public Material(string contents)
        {
            Match m = Regex.Match(contents ?? "", "Shader\\s*\"([^\"]*)\"");
            shader = Shader.Find(m.Success ? m.Groups[1].Value : "Hidden/Material");
            foreach (Match p in Regex.Matches(contents ?? "", "\\b(_\\w+)\\s*\\(")) _declared.Add(p.Groups[1].Value);
        }
        /// <summary>For the host: a material whose shader has the listed properties (e.g. "_Color", "_MainTex", "_Backlight").</summary>
        public Material(Shader shader, params string[] propertyNames)
        {
            this.shader = shader;
            foreach (string p in propertyNames) _declared.Add(p);
        }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _declared.UnionWith(source._declared);
            foreach (var p in source._values) _values[p.Key] = p.Value;
        }

        public Shader shader { get; set; }
        public bool HasProperty(string propertyName) => _declared.Contains(propertyName);
        public void SetColor(string propertyName, Color color) => _values[propertyName] = color;
        /// <summary>
        /// A property that was never set gives Color.clear here, and GetFloat gives 0, whatever the
        /// shader declares; Unity returns the shader's default value for the property.
        /// </summary>
        public Color GetColor(string propertyName) => _values.TryGetValue(propertyName, out object v) && v is Color c ? c : Color.clear;
        public void SetFloat(string propertyName, float value) => _values[propertyName] = value;
        public float GetFloat(string propertyName) => _values.TryGetValue(propertyName, out object v) && v is float f ? f : 0;
        public void SetTexture(string propertyName, Texture texture) => _values[propertyName] = texture;
        public Texture GetTexture(string propertyName) => _values.TryGetValue(propertyName, out object v) ? v as Texture : null;
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        /// <summary>Nothing is rendered.</summary>
        public bool SetPass(int pass) { GL.material = name; return true; }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        internal override void CopyFrom(Component src, Func<object, object> map) { sharedMesh = ((MeshFilter)src).sharedMesh; }
    }

    internal static class BoundsUtil
    {
        /// <summary>World-space box around a local box seen through a transform.</summary>
        internal static Bounds ToWorld(Transform t, Bounds local)
        {
            Vector3 mn = local.min, mx = local.max;
            Bounds b = new Bounds(t.TransformPoint(mn), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
            return b;
        }
    }

    public class Renderer : Component
    {
        Material _shared, _instance;
        public bool enabled { get; set; } = true;
        /// <summary>Set by the frame loop: some enabled camera sees the bounds.</summary>
        public bool isVisible { get; internal set; }
        internal bool _visibleSent;
        public Material sharedMaterial { get => _shared; set => _shared = value; }
        /// <summary>The first read clones the shared material as "X (Instance)" and keeps using that copy.</summary>
        public Material material
        {
            get
            {
                if (_shared == null) return null;
                if (!ReferenceEquals(_shared, _instance))
                    _shared = _instance = new Material(_shared) { name = _shared.name + " (Instance)" };
                return _instance;
            }
            set => _shared = value;
        }
        /// <summary>World box of the MeshFilter's mesh (a unit cube without one).</summary>
        public Bounds bounds
        {
            get
            {
                Mesh m = GetComponent<MeshFilter>()?.sharedMesh;
                return BoundsUtil.ToWorld(transform, m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.one));
            }
        }
        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            Renderer r = (Renderer)src;
            enabled = r.enabled;
            _shared = r._shared;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        /// <summary>The screen in pixels.</summary>
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        public float pixelWidth => pixelRect.width;
        public float pixelHeight => pixelRect.height;
        public float aspect => pixelHeight > 0 ? pixelWidth / pixelHeight : 1;

        static IEnumerable<Camera> Enabled() =>
            Engine.Components.OfType<Camera>().Where(c => !c._destroyed && c.isActiveAndEnabled && c.gameObject.inScene);
        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main => Enabled().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
        public static Camera[] allCameras => Enabled().ToArray();

        float TanHalf => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>Ray from the near plane through a pixel (bottom-left origin) along the camera's view.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            // pixelRect is always the whole screen here, because this camera has no viewport rect;
            // in Unity it follows Camera.rect. The projection is always perspective.
            Rect r = pixelRect;
            float nx = 2 * (position.x - r.x) / r.width - 1, ny = 2 * (position.y - r.y) / r.height - 1;
            Vector3 local = new Vector3(nx * TanHalf * aspect, ny * TanHalf, 1);
            Quaternion q = transform.rotation;
            return new Ray(transform.position + q * (local * nearClipPlane), q * local);
        }
        /// <summary>Pixels (bottom-left origin) and z = distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Rect r = pixelRect;
            float z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
            float nx = v.x / (z * TanHalf * aspect), ny = v.y / (z * TanHalf);
            return new Vector3(r.x + (nx + 1) * 0.5f * r.width, r.y + (ny + 1) * 0.5f * r.height, v.z);
        }

        /// <summary>Left, right, bottom, top, near, far; normals point inside.</summary>
        internal Plane[] FrustumPlanes()
        {
            float ty = TanHalf, tx = ty * aspect;
            Quaternion q = transform.rotation;
            Vector3 p = transform.position;
            return new[]
            {
                new Plane(q * new Vector3(1, 0, tx), p), new Plane(q * new Vector3(-1, 0, tx), p),
                new Plane(q * new Vector3(0, 1, ty), p), new Plane(q * new Vector3(0, -1, ty), p),
                new Plane(q * Vector3.forward, p + q * Vector3.forward * nearClipPlane),
                new Plane(q * Vector3.back, p + q * Vector3.forward * farClipPlane),
            };
        }

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            Camera c = (Camera)src;
            fieldOfView = c.fieldOfView; nearClipPlane = c.nearClipPlane; farClipPlane = c.farClipPlane;
        }
    }

    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera) => camera.FrustumPlanes();
        /// <summary>True when the box is not fully behind any plane.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal;
                float r = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
                if (p.GetDistanceToPoint(c) + r < 0) return false;
            }
            return true;
        }
    }

    /// <summary>Immediate-mode drawing: nothing is drawn; the values given are kept.</summary>
    public static class GL
    {
        public const int QUADS = 7;
        static readonly Stack<Matrix4x4> _stack = new Stack<Matrix4x4>();
        public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;
        internal static UnityEngine.Color color = UnityEngine.Color.white, clearColor;
        internal static int mode = -1, vertexCount;
        internal static Vector2 texCoord;
        public static void PushMatrix() => _stack.Push(modelview);
        public static void PopMatrix() { if (_stack.Count > 0) modelview = _stack.Pop(); }
        // The material of the last SetPass and the extent of the vertices and texture coordinates since Begin.
        internal static string material = "";
        static Rect _extent, _uv;
        public static void Begin(int mode) { GL.mode = mode; vertexCount = 0; }
        public static void End()
        {
            // Instead of drawing, a QUADS batch with at least one vertex is passed to GUI.RecordGL
            // as the rectangle its vertices span, labelled with the material name from the last
            // SetPass and the width and height of its texture coordinates. Batches in any other
            // mode are dropped.
            if (mode == QUADS && vertexCount > 0)
                GUI.RecordGL(_extent, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} uv {1:0.##}x{2:0.##}", material, _uv.width, _uv.height));
            mode = -1;
        }
        public static void Vertex3(float x, float y, float z)
        {
            _extent = vertexCount++ == 0 ? new Rect(x, y, 0, 0) : Rect.MinMaxRect(Math.Min(_extent.xMin, x), Math.Min(_extent.yMin, y), Math.Max(_extent.xMax, x), Math.Max(_extent.yMax, y));
            _uv = vertexCount == 1 ? new Rect(texCoord.x, texCoord.y, 0, 0) : Rect.MinMaxRect(Math.Min(_uv.xMin, texCoord.x), Math.Min(_uv.yMin, texCoord.y), Math.Max(_uv.xMax, texCoord.x), Math.Max(_uv.yMax, texCoord.y));
        }
        public static void TexCoord2(float x, float y) => texCoord = new Vector2(x, y);
        public static void Color(UnityEngine.Color c) => color = c;
        public static void Clear(bool clearDepth, bool clearColor, UnityEngine.Color backgroundColor) { if (clearColor) GL.clearColor = backgroundColor; }
    }

    /// <summary>Editor drawing: no-ops; color and matrix keep the values set.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
