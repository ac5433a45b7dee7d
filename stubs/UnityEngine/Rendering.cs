// Part of the stand-in for the Unity engine: rendering types (Camera, Renderer, Mesh, Material, Shader, textures,
// Sprite, Font, Light). They keep their values and draw nothing; Camera does real projection math.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Rendering types that keep whatever is set on them. Camera maps viewport, screen and world
    /// points through its transform, using a perspective or orthographic half-height. Renderer and
    /// MeshFilter copy their shared materials or mesh when first reached through the instance
    /// properties. Texture2D keeps its pixels in an array whose first row is the bottom one, and
    /// the internal PNG code encodes and decodes that array.
    /// </summary>
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }

    public enum ReflectionProbeUsage
    {
        Off = 0,
        BlendProbes = 1,
        BlendProbesAndSkybox = 2,
        Simple = 3
    }
}

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public sealed class Camera : Behaviour
    {
        float m_Aspect = -1f;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / Math.Max(1, pixelHeight); }
            set { m_Aspect = value; }
        }

        public void ResetAspect() { m_Aspect = -1f; }

        /// <summary>
        /// Empty here, so nothing waiting on this call's output gets any; Unity renders the
        /// camera's view into its target.
        /// </summary>
        public void Render() { }

        public static Camera main
        {
            get
            {
                foreach (Camera c in EngineHost.s_Cameras)
                {
                    if (!c.m_Destroyed && c.m_Enabled && c.m_GameObject.IsLive && c.m_GameObject.m_Tag == "MainCamera") return c;
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in EngineHost.s_Cameras)
                {
                    if (!c.m_Destroyed && c.m_Enabled && c.m_GameObject.IsLive) list.Add(c);
                }
                return list.ToArray();
            }
        }

        float HalfHeightAt(float z) { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * z; }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfHeightAt(v.z);
            Vector3 local = new Vector3((v.x * 2f - 1f) * hh * aspect, (v.y * 2f - 1f) * hh, v.z);
            Transform t = transform;
            return t.position + t.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (p - t.position);
            float hh = HalfHeightAt(local.z);
            if (hh == 0f) hh = 1E-06f;
            return new Vector3((local.x / (hh * aspect) + 1f) / 2f, (local.y / hh + 1f) / 2f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Ray ViewportPointToRay(Vector3 v)
        {
            Transform t = transform;
            if (orthographic)
            {
                Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
                return new Ray(o, t.forward);
            }
            Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
            Vector3 dir = far - t.position;
            Vector3 origin = t.position + dir.normalized * (nearClipPlane / Math.Max(1E-06f, Vector3.Dot(dir.normalized, t.forward)));
            return new Ray(origin, dir);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            return ViewportPointToRay(new Vector3(s.x / pixelWidth, s.y / pixelHeight, 0f));
        }
    }

    public class Renderer : Component
    {
        Material[] m_SharedMaterials = new Material[0];
        [NonSerialized] bool m_Instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public bool useLightProbes { get; set; } = true;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;
        /// <summary>
        /// Only the enabled flag and the object's active state count here; in Unity, isVisible is
        /// true only while some camera actually sees the renderer.
        /// </summary>
        public bool isVisible { get { return enabled && m_GameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set
            {
                if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
                m_SharedMaterials[0] = value;
                m_Instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set { m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; }
        }

        // Like the engine, the first access gives this renderer its own copies of its materials.
        public Material material
        {
            get
            {
                Instance();
                return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null;
            }
            set
            {
                sharedMaterial = value;
                m_Instanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])m_SharedMaterials.Clone();
            }
            set
            {
                sharedMaterials = value;
                m_Instanced = true;
            }
        }

        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[] { new Material(Shader.Find("Standard")) };
            for (int i = 0; i < m_SharedMaterials.Length; i++)
            {
                if (m_SharedMaterials[i] != null) m_SharedMaterials[i] = new Material(m_SharedMaterials[i]);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        [NonSerialized] bool m_Instanced;

        // Like the engine, the first access gives this filter its own copy of a shared mesh.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh();
                else if (!m_Instanced) m_Mesh = (Mesh)m_Mesh.CloneAsset();
                m_Instanced = true;
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_Instanced = true;
            }
        }

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set
            {
                m_Mesh = value;
                m_Instanced = false;
            }
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Triangles = new int[0];
        Vector2[] m_Uv = new Vector2[0];
        Vector3[] m_Normals = new Vector3[0];
        Color[] m_Colors = new Color[0];

        // The arrays are copied in and out, as the engine does.
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = value != null ? (int[])value.Clone() : new int[0]; } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = value != null ? (Color[])value.Clone() : new Color[0]; } }
        public int vertexCount { get { return m_Vertices.Length; } }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Triangles = new int[0];
            m_Uv = new Vector2[0];
            m_Normals = new Vector3[0];
            m_Colors = new Color[0];
        }

        public void RecalculateBounds() { }
        /// <summary>
        /// Only sizes the normals array to the vertex count and leaves zero vectors in it; Unity
        /// computes the normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { m_Normals = new Vector3[m_Vertices.Length]; }
        public void MarkDynamic() { }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name gives a shader here, one cached instance per name, looked up under a lock;
        /// Unity's Shader.Find returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            lock (s_Shaders)
            {
                if (!s_Shaders.TryGetValue(name, out Shader s))
                {
                    s = new Shader { m_Name = name };
                    s_Shaders[name] = s;
                }
                return s;
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            m_Name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            m_Name = source.m_Name;
            foreach (var kv in source.m_Textures) m_Textures[kv.Key] = kv.Value;
            foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
            foreach (var kv in source.m_Floats) m_Floats[kv.Key] = kv.Value;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            renderQueue = source.renderQueue;
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; } = 2000;

        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { return m_Textures.TryGetValue(name, out Texture t) ? t : null; }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name) { return m_Colors.TryGetValue(name, out Color c) ? c : Color.white; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { return m_Floats.TryGetValue(name, out float f) ? f : 0f; }
        /// <summary>
        /// Always true here, whereas Unity answers from the properties that the material's shader
        /// declares.
        /// </summary>
        public bool HasProperty(string name) { return true; }

        internal override Object CloneAsset() { return new Material(this) { m_Name = m_Name + "(Clone)" }; }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public TextureFormat format { get; private set; }

        void Allocate(int w, int h)
        {
            m_Width = Math.Max(1, w);
            m_Height = Math.Max(1, h);
            m_Pixels = new Color[m_Width * m_Height];
        }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return m_Pixels[y * m_Width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = color;
        }

        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length));
        }

        /// <summary>
        /// These do nothing here, since pixel reads and writes go straight to the array; Unity
        /// uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public void Compress(bool highQuality) { }

        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        // Reads from the screen or the active render texture: nothing is drawn here, so the pixels are black.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
            }
        }

        public byte[] EncodeToPNG() { return Png.Encode(m_Width, m_Height, m_Pixels); }
        /// <summary>
        /// Both JPG encoders return PNG bytes here and ignore the quality; Unity produces JPEG
        /// data.
        /// </summary>
        public byte[] EncodeToJPG() { return EncodeToPNG(); }
        public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }

        // Loads PNG bytes (pixels decoded for 8-bit RGB/RGBA); for other bytes only the size is read if it can be
        // (JPEG), else the texture becomes 8x8.
        public bool LoadImage(byte[] data)
        {
            if (Png.TryDecode(data, out int w, out int h, out Color[] pixels))
            {
                Allocate(w, h);
                if (pixels != null) m_Pixels = pixels;
                return true;
            }
            if (!Png.TryJpegSize(data, out w, out h))
            {
                w = 8;
                h = 8;
            }
            Allocate(w, h);
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Color.white;
            // Any non-empty bytes report success here, even when they are no image; Unity returns
            // false for data it cannot decode.
            return data != null && data.Length > 0;
        }

        public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }

        internal static Texture2D FromBytes(byte[] data, string name)
        {
            Texture2D t = new Texture2D(8, 8);
            t.LoadImage(data);
            t.m_Name = name ?? "";
            return t;
        }

        internal override Object CloneAsset()
        {
            Texture2D t = (Texture2D)base.CloneAsset();
            t.m_Pixels = (Color[])m_Pixels.Clone();
            return t;
        }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
        }

        public int depth { get; set; }
        public static RenderTexture active { get; set; }
        /// <summary>
        /// Create allocates nothing and always succeeds, and Release does nothing; in Unity these
        /// create and free the GPU surface.
        /// </summary>
        public bool Create() { return true; }
        public void Release() { }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    public sealed class WebCamTexture : Texture
    {
        public WebCamTexture() : this("", 640, 480, 30) { }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            m_Width = requestedWidth;
            m_Height = requestedHeight;
        }

        // One plain rear camera whose frames are mid grey, so the photo paths can run.
        public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Camera" } }; } }
        public string deviceName { get; set; }
        public bool isPlaying { get; private set; }
        public int videoRotationAngle { get { return 0; } }
        public bool videoVerticallyMirrored { get { return false; } }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
        public Color GetPixel(int x, int y) { return Color.gray; }
        /// <summary>
        /// Gives width times height default colors with every channel zero, not the grey that
        /// GetPixel returns; in Unity both read the current camera frame.
        /// </summary>
        public Color[] GetPixels() { return new Color[m_Width * m_Height]; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                m_Name = texture != null ? texture.name : ""
            };
        }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { m_Name = name; }
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    // Minimal PNG writer/reader (8-bit RGBA out; 8-bit RGB/RGBA in, all filter types).
    internal static class Png
    {
        static readonly uint[] s_Crc = MakeCrcTable();

        static uint[] MakeCrcTable()
        {
            uint[] t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        static uint Crc(byte[] data, int start, int len)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = start; i < start + len; i++) c = s_Crc[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] buf = new byte[8 + data.Length + 4];
            WriteBE(buf, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            Array.Copy(data, 0, buf, 8, data.Length);
            WriteBE(buf, 8 + data.Length, Crc(buf, 4, 4 + data.Length));
            s.Write(buf, 0, buf.Length);
        }

        static void WriteBE(byte[] b, int o, uint v)
        {
            b[o] = (byte)(v >> 24);
            b[o + 1] = (byte)(v >> 16);
            b[o + 2] = (byte)(v >> 8);
            b[o + 3] = (byte)v;
        }

        static int ReadBE(byte[] b, int o) { return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3]; }

        static byte ToByte(float f) { return (byte)Mathf.Clamp(Mathf.RoundToInt(f * 255f), 0, 255); }

        internal static byte[] Encode(int w, int h, Color[] pixels)
        {
            byte[] raw = new byte[h * (1 + w * 4)];
            int o = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < w; x++)
                {
                    Color c = pixels[y * w + x];
                    raw[o++] = ToByte(c.r);
                    raw[o++] = ToByte(c.g);
                    raw[o++] = ToByte(c.b);
                    raw[o++] = ToByte(c.a);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
            MemoryStream ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)w);
            WriteBE(ihdr, 4, (uint)h);
            ihdr[8] = 8;
            ihdr[9] = 6;
            WriteChunk(ms, "IHDR", ihdr);
            WriteChunk(ms, "IDAT", z.ToArray());
            WriteChunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        // True for PNG bytes; pixels is null when the PNG is of a kind not decoded here.
        internal static bool TryDecode(byte[] d, out int w, out int h, out Color[] pixels)
        {
            w = h = 0;
            pixels = null;
            if (d == null || d.Length < 33 || d[0] != 137 || d[1] != 80 || d[2] != 78 || d[3] != 71) return false;
            w = ReadBE(d, 16);
            h = ReadBE(d, 20);
            int depth = d[24], colorType = d[25], interlace = d[28];
            if (w <= 0 || h <= 0) return false;
            if (depth != 8 || (colorType != 6 && colorType != 2) || interlace != 0) return true;
            try
            {
                MemoryStream idat = new MemoryStream();
                int p = 8;
                while (p + 8 <= d.Length)
                {
                    int len = ReadBE(d, p);
                    string type = System.Text.Encoding.ASCII.GetString(d, p + 4, 4);
                    if (type == "IDAT") idat.Write(d, p + 8, len);
                    p += 12 + len;
                }
                idat.Position = 0;
                MemoryStream raw = new MemoryStream();
                using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
                byte[] r = raw.ToArray();
                int bpp = colorType == 6 ? 4 : 3, stride = w * bpp;
                byte[] prev = new byte[stride], cur = new byte[stride];
                Color[] px = new Color[w * h];
                int o = 0;
                for (int row = 0; row < h; row++)
                {
                    int filter = r[o++];
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                        int x = r[o++];
                        switch (filter)
                        {
                            case 1: x += a; break;
                            case 2: x += b; break;
                            case 3: x += (a + b) / 2; break;
                            case 4:
                                int pp = a + b - c, pa = Math.Abs(pp - a), pb = Math.Abs(pp - b), pc = Math.Abs(pp - c);
                                x += pa <= pb && pa <= pc ? a : (pb <= pc ? b : c);
                                break;
                        }
                        cur[i] = (byte)x;
                    }
                    int y = h - 1 - row;
                    for (int xx = 0; xx < w; xx++)
                    {
                        int i = xx * bpp;
                        px[y * w + xx] = new Color(cur[i] / 255f, cur[i + 1] / 255f, cur[i + 2] / 255f, bpp == 4 ? cur[i + 3] / 255f : 1f);
                    }
                    byte[] t = prev;
                    prev = cur;
                    cur = t;
                }
                pixels = px;
            }
            catch (Exception)
            {
                pixels = null;
            }
            return true;
        }

        internal static bool TryJpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            int p = 2;
            while (p + 9 < d.Length)
            {
                if (d[p] != 0xFF) return false;
                int marker = d[p + 1];
                int len = (d[p + 2] << 8) | d[p + 3];
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    h = (d[p + 5] << 8) | d[p + 6];
                    w = (d[p + 7] << 8) | d[p + 8];
                    return w > 0 && h > 0;
                }
                p += 2 + len;
            }
            return false;
        }
    }
}
