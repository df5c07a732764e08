// Stands in for UnityEngine.Texture, Texture2D and TextureFormat: pixels held in memory, EncodeToPNG writes a real PNG, LoadImage reads one, ReadPixels reads a blank (black) screen.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Color32[] pixels;
        TextureFormat textureFormat;

        /// <summary>A blank placeholder texture (2x2, transparent).</summary>
        public Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.textureFormat = textureFormat;
            pixels = new Color32[width * height];
        }

        /// <summary>Reads the screen; headless, the screen is blank (opaque black).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
            {
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                {
                    pixels[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
                }
            }
        }

        public void Apply()
        {
        }

        /// <summary>Loads a PNG (8-bit RGB or RGBA) in place of the texture's pixels and size.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            Color32[] loaded = Png.Decode(data, out w, out h);
            if (loaded == null)
            {
                return false;
            }
            width = w;
            height = h;
            pixels = loaded;
            textureFormat = TextureFormat.RGBA32;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(pixels, width, height, textureFormat != TextureFormat.RGB24);
        }
    }
}
