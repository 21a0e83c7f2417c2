// Stand-in for the Unity engine (UnityEngine): Texture, Texture2D (pixels really stored), RenderTexture, Cubemap, ImageConversion.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0, RGB565 = 4, Default = 7 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public int width => m_Width;
        public int height => m_Height;
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// textureFormat and mipChain are ignored in this stub: every texture keeps one Color per
        /// pixel, alpha included, and has no mip levels, unlike Unity, which stores the requested
        /// format (RGB24 without alpha) and builds a mip chain when asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
            => Alloc(width, height);
        void Alloc(int w, int h) { m_Width = w; m_Height = h; m_Pixels = new Color[w * h]; }

        static Texture2D s_White;
        public static Texture2D whiteTexture
        {
            get
            {
                if (s_White) return s_White;
                s_White = new Texture2D(4, 4) { name = "UnityWhite" };
                for (int i = 0; i < 16; i++) s_White.m_Pixels[i] = Color.white;
                return s_White;
            }
        }

        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return default;
            x = ((x % m_Width) + m_Width) % m_Width; y = ((y % m_Height) + m_Height) % m_Height;
            return m_Pixels[y * m_Width + x];
        }
        void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color;
        }
        public void Apply() { }

        // Reads from the active render target; nothing is ever drawn, so the read pixels are blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, new Color(0f, 0f, 0f, 0f));
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[y * m_Width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            byte[] data = raw.ToArray();
            var z = new MemoryStream();
            z.WriteByte(0x78); z.WriteByte(0x9C);
            using (var d = new DeflateStream(z, CompressionLevel.Optimal, true)) d.Write(data, 0, data.Length);
            uint a = 1, b = 0;
            foreach (byte v in data) { a = (a + v) % 65521; b = (b + a) % 65521; }
            WriteBE(z, (b << 16) | a);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new MemoryStream();
            WriteBE(ihdr, (uint)m_Width); WriteBE(ihdr, (uint)m_Height);
            ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteBE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteBE(s, (uint)data.Length);
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(t, 0, 4); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte v in t) crc = Crc(crc, v);
            foreach (byte v in data) crc = Crc(crc, v);
            WriteBE(s, crc ^ 0xFFFFFFFF);
        }
        static uint Crc(uint crc, byte v)
        {
            crc ^= v;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }

        // The image's size is read from its PNG or JPEG header; its pixels stay blank (art is not decoded).
        internal bool Load(byte[] data)
        {
            int w = 0, h = 0;
            if (data.Length > 24 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71)
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte m = data[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = (data[i + 5] << 8) | data[i + 6];
                        w = (data[i + 7] << 8) | data[i + 8];
                        break;
                    }
                    i += 2 + ((data[i + 2] << 8) | data[i + 3]);
                }
            }
            if (w <= 0 || h <= 0) return false;
            Alloc(w, h);
            return true;
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data) => tex.Load(data);
    }

    public class RenderTexture : Texture
    {
        bool m_Created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width; m_Height = height; this.depth = depth;
        }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public bool useMipMap { get; set; }

        public bool Create() => m_Created = true;
        public bool IsCreated() => m_Created;
        public void Release() => m_Created = false;
        public void DiscardContents() { }
    }

    public class Cubemap : Texture
    {
    }
}
