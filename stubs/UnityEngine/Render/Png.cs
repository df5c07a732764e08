// Helper of the render stand-in: writes and reads the PNG files behind Texture2D.EncodeToPNG and LoadImage.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    internal static class Png
    {
        static readonly byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        /// <summary>Encodes RGBA pixels stored bottom row first (as a texture holds them) as an 8-bit RGB or RGBA PNG.</summary>
        public static byte[] Encode(Color32[] pixels, int width, int height, bool alpha)
        {
            int channels = alpha ? 4 : 3;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * channels];
                for (int y = height - 1; y >= 0; y--)
                {
                    int o = 1;
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        row[o++] = c.r;
                        row[o++] = c.g;
                        row[o++] = c.b;
                        if (alpha)
                        {
                            row[o++] = c.a;
                        }
                    }
                    z.Write(row, 0, row.Length);
                }
            }

            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);

            MemoryStream png = new MemoryStream();
            png.Write(signature, 0, signature.Length);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream s, string type, byte[] body)
        {
            byte[] chunk = new byte[8 + body.Length + 4];
            WriteInt(chunk, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            Array.Copy(body, 0, chunk, 8, body.Length);
            WriteInt(chunk, 8 + body.Length, (int)Crc32.Compute(chunk, 4, 4 + body.Length));
            s.Write(chunk, 0, chunk.Length);
        }

        static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        /// <summary>Decodes an 8-bit RGB or RGBA PNG into pixels stored bottom row first; null for any other file.</summary>
        public static Color32[] Decode(byte[] png, out int width, out int height)
        {
            width = height = 0;
            if (png == null || png.Length < 8 || !png.AsSpan(0, 8).SequenceEqual(signature))
            {
                return null;
            }
            int channels = 0;
            MemoryStream idat = new MemoryStream();
            for (int at = 8; at + 8 <= png.Length;)
            {
                int length = ReadInt(png, at);
                string type = System.Text.Encoding.ASCII.GetString(png, at + 4, 4);
                if (type == "IHDR")
                {
                    width = ReadInt(png, at + 8);
                    height = ReadInt(png, at + 12);
                    channels = png[at + 16] != 8 ? 0 : png[at + 17] == 6 ? 4 : png[at + 17] == 2 ? 3 : 0;
                }
                else if (type == "IDAT")
                {
                    idat.Write(png, at + 8, length);
                }
                at += 12 + length;
            }
            if (channels == 0)
            {
                return null;
            }
            idat.Position = 0;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                z.CopyTo(raw);
            }
            byte[] data = raw.ToArray();
            int stride = width * channels;
            byte[] prev = new byte[stride];
            byte[] row = new byte[stride];
            Color32[] pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int filter = data[y * (stride + 1)];
                Array.Copy(data, y * (stride + 1) + 1, row, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? row[i - channels] : 0;
                    int b = prev[i];
                    int c = i >= channels ? prev[i - channels] : 0;
                    int p = a + b - c;
                    int paeth = Math.Abs(p - a) <= Math.Abs(p - b) && Math.Abs(p - a) <= Math.Abs(p - c) ? a : Math.Abs(p - b) <= Math.Abs(p - c) ? b : c;
                    row[i] = (byte)(row[i] + (filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? paeth : 0));
                }
                for (int x = 0; x < width; x++)
                {
                    int o = x * channels;
                    pixels[(height - 1 - y) * width + x] = new Color32(row[o], row[o + 1], row[o + 2], channels == 4 ? row[o + 3] : (byte)255);
                }
                byte[] swap = prev;
                prev = row;
                row = swap;
            }
            return pixels;
        }

        static int ReadInt(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
    }
}
