// Stand-in for UnityEngine's Texture, Texture2D, RenderTexture and Sprite: sizes and a pixel buffer; PNG sizes are read from headers and EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, ETC_RGB4 = 34, ETC2_RGBA8 = 47, ASTC_4x4 = 48 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, ARGBFloat = 11, RFloat = 14, R8 = 16 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public enum SpritePackingMode { Tight = 0, Rectangle = 1 }

    internal static class MediaUtil
    {
        static uint[] s_Crc;
        public static uint Crc32(byte[] data, int start, int count, uint crc = 0)
        {
            if (s_Crc == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
                s_Crc = t;
            }
            crc ^= 0xFFFFFFFFu;
            for (int i = start; i < start + count; i++) crc = s_Crc[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        static int BE32(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];

        /// <summary>Width and height of a PNG or JPEG from its header; false for other data.</summary>
        public static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G') { w = BE32(d, 16); h = BE32(d, 20); return w > 0 && h > 0; }
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) { i++; continue; }
                int m = d[i + 1], len = (d[i + 2] << 8) | d[i + 3];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                { h = (d[i + 5] << 8) | d[i + 6]; w = (d[i + 7] << 8) | d[i + 8]; return w > 0 && h > 0; }
                i += 2 + (m == 0xD8 || (m >= 0xD0 && m <= 0xD7) ? 0 : len);
            }
            return false;
        }

        public static byte[] EncodePng(int w, int h, Color32[] px)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 4];
                for (int y = h - 1; y >= 0; y--) // PNG rows run top-down; texture rows bottom-up
                {
                    for (int x = 0; x < w; x++)
                    {
                        var c = px[y * w + x];
                        row[1 + x * 4] = c.r; row[2 + x * 4] = c.g; row[3 + x * 4] = c.b; row[4 + x * 4] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var o = new MemoryStream();
            o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            Put32(ihdr, 0, w); Put32(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(o, "IHDR", ihdr); Chunk(o, "IDAT", raw.ToArray()); Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }
        static void Put32(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
        static void Chunk(Stream o, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            Put32(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, b, 8, data.Length);
            Put32(b, 8 + data.Length, (int)Crc32(b, 4, 4 + data.Length));
            o.Write(b, 0, b.Length);
        }
    }

    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public virtual int mipmapCount => 1;
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;
        bool m_Mips;
        public TextureFormat format { get; private set; }
        public bool isReadable => true;
        public override int mipmapCount => m_Mips ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(m_Width, m_Height)), 2)) : 1;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = Math.Max(1, width); m_Height = Math.Max(1, height); format = textureFormat; m_Mips = mipChain;
        }

        Color32[] Px => m_Pixels ??= new Color32[m_Width * m_Height];
        int Wrap(int v, int n) => wrapMode == TextureWrapMode.Clamp ? Math.Clamp(v, 0, n - 1) : ((v % n) + n) % n;

        public Color GetPixel(int x, int y) => Px[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) Px[y * m_Width + x] = color; }
        public Color[] GetPixels() => GetPixels(0, 0, m_Width, m_Height);
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
            return r;
        }
        public void SetPixels(Color[] colors) => SetPixels(0, 0, m_Width, m_Height, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public bool Resize(int width, int height) { m_Width = Math.Max(1, width); m_Height = Math.Max(1, height); m_Pixels = null; return true; }

        /// <summary>Takes the image's size from its PNG/JPEG header; the pixels stay a blank placeholder.</summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            if (!MediaUtil.ImageSize(data, out int w, out int h)) return false;
            m_Width = w; m_Height = h; m_Pixels = null;
            return true;
        }
        public byte[] EncodeToPNG() => MediaUtil.EncodePng(m_Width, m_Height, Px);
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        public RenderTextureFormat format;
        public bool useMipMap, autoGenerateMips = true;
        bool m_Created;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        { m_Width = width; m_Height = height; this.depth = depth; this.format = format; }
        public bool Create() { m_Created = true; return true; }
        public void Release() => m_Created = false;
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        /// <summary>Pivot in pixels from the rect's lower-left corner.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector4 border { get; private set; }
        public bool packed => false;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default)
        {
            if (pixelsPerUnit <= 0f) pixelsPerUnit = 100f;
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border };
        }

        public Bounds bounds
        {
            get
            {
                Vector2 min = new Vector2(-pivot.x / pixelsPerUnit, -pivot.y / pixelsPerUnit);
                Vector2 size = new Vector2(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit);
                return new Bounds(new Vector3(min.x + size.x / 2f, min.y + size.y / 2f, 0f), new Vector3(size.x, size.y, 0.2f));
            }
        }
        /// <summary>Mesh vertices in local units: the rect's quad.</summary>
        public Vector2[] vertices
        {
            get
            {
                var b = bounds;
                return new[] { new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.min.y), new Vector2(b.max.x, b.max.y), new Vector2(b.min.x, b.max.y) };
            }
        }
        public ushort[] triangles => new ushort[] { 0, 3, 2, 2, 1, 0 };
        public Vector2[] uv
        {
            get
            {
                var v = vertices;
                var uv = new Vector2[v.Length];
                float tw = texture != null ? texture.width : rect.width, th = texture != null ? texture.height : rect.height;
                for (int i = 0; i < v.Length; i++)
                {
                    float px = rect.x + pivot.x + v[i].x * pixelsPerUnit, py = rect.y + pivot.y + v[i].y * pixelsPerUnit;
                    uv[i] = new Vector2(tw > 0f ? px / tw : 0f, th > 0f ? py / th : 0f);
                }
                return uv;
            }
        }
    }
}
