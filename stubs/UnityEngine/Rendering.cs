// Stand-in for UnityEngine.Renderer, MeshRenderer, LineRenderer, Material, Texture, Texture2D, TextureFormat, RenderTexture, Font, WebCamTexture, WebCamDevice, RenderingPath (Unity 5 engine, absent here): nothing is drawn; values are held, PNGs are real.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Material : Object
    {
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }

        public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
        public float GetFloat(string propertyName) { return m_Floats.TryGetValue(propertyName, out float v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        Material m_Own;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity reports whether any camera currently sees the renderer; here it is true whenever
        /// the renderer is enabled and its object is active in the hierarchy.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Bounds bounds { get { return Physics.WorldBox(transform, Vector3.zero, Vector3.one); } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // The first read makes this renderer its own copy of the shared material, as Unity does.
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (m_Own == null || !ReferenceEquals(shared, m_Own))
                {
                    m_Own = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material();
                    sharedMaterial = m_Own;
                }
                return m_Own;
            }
            set { sharedMaterial = m_Own = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = { Vector3.zero, Vector3.forward };

        public Color startColor { get; private set; } = Color.white;
        public Color endColor { get; private set; } = Color.white;
        public float startWidth { get; private set; } = 1f;
        public float endWidth { get; private set; } = 1f;
        public int positionCount { get { return m_Positions.Length; } }

        public Vector3 GetPosition(int index) { return m_Positions[index]; }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }

        public void SetVertexCount(int count) { Array.Resize(ref m_Positions, Math.Max(0, count)); }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class Texture : Object { }

    public class RenderTexture : Texture { }

    public sealed class Font : Object { }

    public sealed class Texture2D : Texture
    {
        static readonly uint[] s_Crc = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();

        readonly int m_Width, m_Height;
        readonly TextureFormat m_Format;
        readonly byte[] m_Pixels;

        public Texture2D() : this(2, 2, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The mipmap flag is ignored here, so no smaller mip levels exist; Unity builds them when
        /// the flag is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            m_Format = format;
            m_Pixels = new byte[width * height * 4];
        }

        // The screen is never drawn: what is read is its blank colour, opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x, ty = destY + y;
                    float sx = source.x + x, sy = source.y + y;
                    if (tx < 0 || ty < 0 || tx >= m_Width || ty >= m_Height || sx < 0 || sy < 0 || sx >= Screen.width || sy >= Screen.height) continue;
                    int i = (ty * m_Width + tx) * 4;
                    m_Pixels[i] = m_Pixels[i + 1] = m_Pixels[i + 2] = 0;
                    m_Pixels[i + 3] = 255;
                }
        }

        /// <summary>
        /// Unity uploads the pixels to the graphics card here; in this stub the call does nothing,
        /// and EncodeToPNG reads the held pixels whether or not Apply was called.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            bool alpha = m_Format != TextureFormat.RGB24;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = m_Height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < m_Width; x++) z.Write(m_Pixels, (y * m_Width + x) * 4, alpha ? 4 : 3);
                }
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, m_Width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), m_Height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BinaryPrimitives.WriteInt32BigEndian(head, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in head.Skip(4).Concat(data)) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            var tail = new byte[4];
            BinaryPrimitives.WriteUInt32BigEndian(tail, crc ^ 0xFFFFFFFFu);
            s.Write(head);
            s.Write(data);
            s.Write(tail);
        }
    }

    public struct WebCamDevice
    {
        public WebCamDevice(string name, bool isFrontFacing) { this.name = name; this.isFrontFacing = isFrontFacing; }

        public string name { get; }
        public bool isFrontFacing { get; }
    }

    public sealed class WebCamTexture : Texture
    {
        // The host adds a device here to stand for a camera; there is none by default.
        public static readonly List<WebCamDevice> connectedDevices = new List<WebCamDevice>();

        public static WebCamDevice[] devices { get { return connectedDevices.ToArray(); } }

        public WebCamTexture() : this(null) { }
        // Without a name, the first device found is used.
        public WebCamTexture(string deviceName) { this.deviceName = deviceName ?? (connectedDevices.Count > 0 ? connectedDevices[0].name : ""); }

        public string deviceName { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = connectedDevices.Exists(d => d.name == deviceName); }
        public void Stop() { isPlaying = false; }
    }
}
