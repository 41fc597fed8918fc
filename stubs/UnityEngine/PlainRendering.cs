// Stand-in for UnityEngine's renderers, materials, textures, sprites, Camera, TextMesh, Screen, SystemInfo and
// immediate-mode GUI (Unity is not here): plain, they hold their values and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // The copy each renderer made by reading .material (kept out of its fields, so a clone makes its own).
        static readonly ConditionalWeakTable<Renderer, Material> s_Instances = new ConditionalWeakTable<Renderer, Material>();

        public Material[] sharedMaterials { get; set; } = new Material[0];
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set
            {
                Material[] mats = sharedMaterials.Length > 0 ? (Material[])sharedMaterials.Clone() : new Material[1];
                mats[0] = value;
                sharedMaterials = mats;
            }
        }

        /// <summary>As in Unity: the first read makes this renderer its own copy "name (Instance)" of the shared material.</summary>
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared == null)
                    return null;
                Material instance;
                if (!s_Instances.TryGetValue(this, out instance) || shared != instance)
                {
                    instance = new Material(shared);
                    instance.name = shared.name + " (Instance)";
                    s_Instances.AddOrUpdate(this, instance);
                    sharedMaterial = instance;
                }
                return instance;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a new shader carrying that name. Unity's Find returns null for a shader
        /// it cannot find, so a missing shader goes unnoticed here.
        /// </summary>
        public static Shader Find(string _name)
        {
            Shader shader = new Shader();
            shader.name = _name;
            return shader;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Material(Shader _shader)
        {
            shader = _shader;
        }

        public Material(Material _source)
        {
            name = _source.name;
            shader = _source.shader;
            renderQueue = _source.renderQueue;
            colors = new Dictionary<string, Color>(_source.colors);
            floats = new Dictionary<string, float>(_source.floats);
            keywords = new HashSet<string>(_source.keywords);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string _name, Color _value) { colors[_name] = _value; }

        /// <summary>White when never set (the default tint of Unity's shaders).</summary>
        public Color GetColor(string _name)
        {
            Color c;
            return colors.TryGetValue(_name, out c) ? c : Color.white;
        }

        public void SetFloat(string _name, float _value) { floats[_name] = _value; }
        public void SetInt(string _name, int _value) { floats[_name] = _value; }
        public void EnableKeyword(string _keyword) { keywords.Add(_keyword); }
        public void DisableKeyword(string _keyword) { keywords.Remove(_keyword); }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int _width, int _height)
        {
            width = _width;
            height = _height;
        }

        /// <summary>
        /// This copies nothing and ignores every argument. Unity copies the pixels of the active
        /// render target into the texture, so here EncodeToPNG below stays blank even after a read.
        /// </summary>
        public void ReadPixels(Rect _source, int _destX, int _destY) { }

        /// <summary>A real PNG of the texture's size, every pixel transparent black (nothing is ever drawn).</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });

            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;  // bit depth
            header[9] = 6;  // RGBA
            WriteChunk(png, "IHDR", header);

            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 4];  // filter byte 0, then the pixels
                for (int y = 0; y < height; y++)
                    zlib.Write(row, 0, row.Length);
            }
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream _stream, string _type, byte[] _data)
        {
            byte[] chunk = new byte[_data.Length + 12];
            WriteBigEndian(chunk, 0, (uint)_data.Length);
            for (int i = 0; i < 4; i++)
                chunk[4 + i] = (byte)_type[i];
            Array.Copy(_data, 0, chunk, 8, _data.Length);
            WriteBigEndian(chunk, 8 + _data.Length, Crc32(chunk, 4, _data.Length + 4));
            _stream.Write(chunk, 0, chunk.Length);
        }

        static uint Crc32(byte[] _bytes, int _start, int _count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = _start; i < _start + _count; i++)
            {
                crc ^= _bytes[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        static void WriteBigEndian(byte[] _buffer, int _offset, uint _value)
        {
            _buffer[_offset] = (byte)(_value >> 24);
            _buffer[_offset + 1] = (byte)(_value >> 16);
            _buffer[_offset + 2] = (byte)(_value >> 8);
            _buffer[_offset + 3] = (byte)_value;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        /// <summary>
        /// The depth argument is dropped, and Create below reports success without allocating
        /// anything. Unity creates the texture on the GPU.
        /// </summary>
        public RenderTexture(int _width, int _height, int _depth)
        {
            width = _width;
            height = _height;
        }

        public bool Create() { return true; }
        public void Release() { }
    }

    public class Sprite : Object { }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public enum CameraType { Game = 1, SceneView = 2, Preview = 4, VR = 8, Reflection = 16 }

    public class Camera : Behaviour
    {
        readonly List<CommandBuffer> commandBuffers = new List<CommandBuffer>();

        /// <summary>The first active, enabled camera on an object tagged "MainCamera", as in Unity.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.isActiveAndEnabled)
                        return cam;
                }
                return null;
            }
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>
        /// The event argument is ignored, and the stored buffers never run because Render is empty.
        /// In Unity, a camera executes its command buffers at that event while it renders.
        /// </summary>
        public void AddCommandBuffer(CameraEvent _event, CommandBuffer _buffer) { commandBuffers.Add(_buffer); }
        public void RemoveAllCommandBuffers() { commandBuffers.Clear(); }
        public void Render() { }

        /// <summary>Viewport (0..1, z = distance along the view) to world, for the camera's perspective or orthographic frustum.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 _viewport)
        {
            float halfHeight = orthographic ? orthographicSize : _viewport.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * pixelWidth / pixelHeight;
            Vector3 local = new Vector3((_viewport.x * 2f - 1f) * halfWidth, (_viewport.y * 2f - 1f) * halfHeight, _viewport.z);
            return transform.TransformPoint(local);
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed at 1080 by 1920, whereas Unity reports the current window or display
        /// size. A camera with no target texture takes its pixelWidth and pixelHeight, and so the
        /// aspect in ViewportToWorldPoint, from these values.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This is always 50, whatever the hardware. Unity reports the shader level the device's
        /// GPU supports.
        /// </summary>
        public static int graphicsShaderLevel { get { return 50; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>Stand-in only: the text of the last label drawn (the host's show reads it).</summary>
        public static string lastLabel;

        /// <summary>
        /// Position and style are ignored and nothing is drawn. Unity's GUI.Label draws the text in
        /// that rect.
        /// </summary>
        public static void Label(Rect _position, string _text, GUIStyle _style) { lastLabel = _text; }
    }
}
