// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and their enums (Unity engine): real RGBA pixels; PNG/JPG through StbImageSharp / StbImageWriteSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }

    public class Texture : Object
    {
        // Pixels row by row from the bottom row up, as Unity's GetPixels.
        internal Color32[] pixels = new Color32[0];
        internal int w;
        internal int h;

        public int width { get { return w; } }
        public int height { get { return h; } }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }

        internal void Allocate(int width, int height)
        {
            w = Math.Max(0, width);
            h = Math.Max(0, height);
            pixels = new Color32[w * h];
        }

        internal void Fill(Color32 c)
        {
            for (int i = 0; i < pixels.Length; i++) pixels[i] = c;
        }
    }

    public sealed class Texture2D : Texture
    {
        private static Texture2D s_Black;

        private TextureFormat m_Format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Format = format;
            Allocate(width, height);
        }

        public TextureFormat format { get { return m_Format; } }

        public static Texture2D blackTexture
        {
            get
            {
                if (s_Black == null)
                {
                    s_Black = new Texture2D(4, 4);
                    s_Black.name = "UnityBlack";
                }
                return s_Black;
            }
        }

        // Replaces size and pixels with the decoded image; JPG data gives RGB24, anything else RGBA32.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            ImageResult img;
            try
            {
                img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (img == null || img.Data == null || img.Width <= 0 || img.Height <= 0) return false;
            Allocate(img.Width, img.Height);
            for (int row = 0; row < h; row++)
            {
                int src = (h - 1 - row) * w * 4;
                int dst = row * w;
                for (int x = 0; x < w; x++, src += 4)
                    pixels[dst + x] = new Color32(img.Data[src], img.Data[src + 1], img.Data[src + 2], img.Data[src + 3]);
            }
            m_Format = (data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8) ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            bool rgb = m_Format == TextureFormat.RGB24;
            return Encode(rgb ? 3 : 4, (writer, data, s) => writer.WritePng(data, w, h,
                rgb ? StbImageWriteSharp.ColorComponents.RedGreenBlue : StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s));
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        public byte[] EncodeToJPG(int quality)
        {
            return Encode(3, (writer, data, s) => writer.WriteJpg(data, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, s, quality));
        }

        private byte[] Encode(int comps, Action<ImageWriter, byte[], Stream> write)
        {
            if (w == 0 || h == 0) return new byte[0];
            byte[] data = new byte[w * h * comps];
            int i = 0;
            for (int row = h - 1; row >= 0; row--)
            {
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[row * w + x];
                    data[i++] = c.r;
                    data[i++] = c.g;
                    data[i++] = c.b;
                    if (comps == 4) data[i++] = c.a;
                }
            }
            using (MemoryStream ms = new MemoryStream())
            {
                write(new ImageWriter(), data, ms);
                return ms.ToArray();
            }
        }

        public Color[] GetPixels()
        {
            Color[] result = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++) result[i] = pixels[i];
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < pixels.Length; i++) pixels[i] = colors[i];
        }

        // Changes the size; the content is cleared, as Unity leaves it undefined.
        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        /// <summary>
        /// Empty in this stub, since reads and encodes use the pixel array directly; in Unity,
        /// Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        /// <summary>
        /// Does nothing here, so format and pixels stay as they were, whereas Unity compresses the
        /// texture and changes its format.
        /// </summary>
        public void Compress(bool highQuality) { }

        // Copies the rect (pixels, origin at the bottom left) of the active RenderTexture, or of a grey screen when none is active, to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Texture src = RenderTexture.active;
            if (src == null)
            {
                src = new RenderTexture(Screen.width, Screen.height, 24);
                src.Fill(RenderTexture.Grey);
            }
            int sx0 = (int)source.x, sy0 = (int)source.y;
            int sw = (int)source.width, sh = (int)source.height;
            for (int y = 0; y < sh; y++)
            {
                int sy = sy0 + y, dy = destY + y;
                if (sy < 0 || sy >= src.h || dy < 0 || dy >= h) continue;
                for (int x = 0; x < sw; x++)
                {
                    int sx = sx0 + x, dx = destX + x;
                    if (sx < 0 || sx >= src.w || dx < 0 || dx >= w) continue;
                    pixels[dy * w + dx] = src.pixels[sy * src.w + sx];
                }
            }
        }
    }

    public class RenderTexture : Texture
    {
        internal static readonly Color32 Grey = new Color32(128, 128, 128, 255);

        public RenderTexture(int width, int height, int depth)
        {
            this.depth = depth;
            Allocate(width, height);
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
    }
}
