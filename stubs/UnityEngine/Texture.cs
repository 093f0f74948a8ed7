// Stand-in for Unity's UnityEngine.Texture, Texture2D, RenderTexture and TextureFormat (headless, for this game's scripts).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    // Pixels are kept bottom row first, as in Unity.
    public class Texture2D : Texture
    {
        private Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // mipChain is ignored and only one full-size pixel array is kept, while Unity
            // allocates mip levels when it is true.
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color32[width * height];
        }

        public TextureFormat format { get; private set; }

        // Copies from RenderTexture.active; with none active the (blank) screen is read.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int tx = destX + x, ty = destY + y;
                    if (tx < 0 || ty < 0 || tx >= width || ty >= height) continue;
                    pixels[ty * width + tx] = rt != null ? rt.GetPixel(sx + x, sy + y) : new Color32(0, 0, 0, 255);
                }
            }
        }

        // Uploads to the GPU in Unity; headless the pixels are already where they are read from.
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(pixels, width, height, format != TextureFormat.RGB24);
        }
    }

    public class RenderTexture : Texture
    {
        private readonly Color32[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public static RenderTexture active { get; set; }

        internal Color32 GetPixel(int x, int y)
        {
            return x >= 0 && y >= 0 && x < width && y < height ? pixels[y * width + x] : new Color32(0, 0, 0, 0);
        }

        internal void Fill(Color32 color)
        {
            for (int i = 0; i < pixels.Length; i++) pixels[i] = color;
        }
    }

    // Minimal PNG writer: 8-bit RGB or RGBA, no filtering, one zlib IDAT chunk.
    internal static class Png
    {
        private static readonly uint[] CrcTable = MakeCrcTable();

        public static byte[] Encode(Color32[] pixels, int width, int height, bool alpha)
        {
            int channels = alpha ? 4 : 3;
            var raw = new byte[(width * channels + 1) * height];
            int i = 0;
            for (int row = height - 1; row >= 0; row--)
            {
                raw[i++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[row * width + x];
                    raw[i++] = c.r;
                    raw[i++] = c.g;
                    raw[i++] = c.b;
                    if (alpha) raw[i++] = c.a;
                }
            }

            byte[] compressed;
            using (var buffer = new MemoryStream())
            {
                using (var zlib = new ZLibStream(buffer, CompressionLevel.Optimal, true)) zlib.Write(raw, 0, raw.Length);
                compressed = buffer.ToArray();
            }

            var header = new byte[13];
            WriteUInt(header, 0, (uint)width);
            WriteUInt(header, 4, (uint)height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);

            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            WriteUInt(chunk, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) chunk[4 + i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, chunk, 8, data.Length);
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8 + data.Length; i++) crc = CrcTable[(crc ^ chunk[i]) & 0xFF] ^ (crc >> 8);
            WriteUInt(chunk, 8 + data.Length, crc ^ 0xFFFFFFFFu);
            stream.Write(chunk, 0, chunk.Length);
        }

        private static void WriteUInt(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint[] MakeCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }
    }
}
