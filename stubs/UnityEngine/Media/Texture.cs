// Stand-in for UnityEngine's Texture, Texture2D, RenderTexture and Sprite: sizes only (no pixels); PNG/JPEG sizes are read from headers.
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, ETC_RGB4 = 34, ETC2_RGBA8 = 47, ASTC_4x4 = 48 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, ARGBFloat = 11, RFloat = 14, R8 = 16 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    internal static class MediaUtil
    {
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
    }

    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = Math.Max(1, width); m_Height = Math.Max(1, height); format = textureFormat;
        }

        /// <summary>
        /// Empty in this stub: Unity's Apply uploads changed pixels to the GPU, but no pixels exist
        /// here.
        /// </summary>
        public void Apply() { }

        /// <summary>Takes the image's size from its PNG/JPEG header; the pixels stay a blank placeholder.</summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            // markNonReadable is ignored, and the format keeps its constructor value; Unity's
            // LoadImage also replaces the pixels and can make the texture non-readable.
            if (!MediaUtil.ImageSize(data, out int w, out int h)) return false;
            m_Width = w; m_Height = h;
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTextureFormat format;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        { m_Width = width; m_Height = height; this.depth = depth; this.format = format; }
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

        /// <summary>
        /// The extrude and meshType arguments are ignored, so every sprite here is a four-vertex
        /// quad over its rect; in Unity a Tight mesh type instead follows the outline of the
        /// sprite's opaque pixels.
        /// </summary>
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
