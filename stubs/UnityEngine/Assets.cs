// Stand-in for the Unity engine: asset types — TextAsset, Texture2D, Sprite, Font.
using System;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? ""))
        {
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        /// <summary>The file's text (UTF-8, without a byte order mark).</summary>
        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    /// <summary>A texture with a real pixel buffer (row 0 at the bottom, as in the engine).</summary>
    public class Texture2D : Object
    {
        private readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color[Math.Max(0, width * height)];
        }

        public int width { get; private set; }
        public int height { get; private set; }
        public TextureFormat format { get; private set; }

        /// <summary>Sets a pixel; outside the texture it is ignored. RGB24 keeps no alpha.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                pixels[y * width + x] = Stored(color);
            }
        }

        /// <summary>The pixel, with coordinates clamped to the edges.</summary>
        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length < pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Stored(colors[i]);
            }
        }

        /// <summary>Uploads to the GPU in the engine; nothing to do here.</summary>
        public void Apply()
        {
        }

        private Color Stored(Color c)
        {
            if (format == TextureFormat.RGB24)
            {
                c.a = 1f;
            }
            return c;
        }
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }
}
