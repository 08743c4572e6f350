// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture (Unity 4): sizes and, for
// Texture2D, a real pixel array (mip level 0; allocated on first use), nothing is uploaded.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        private int m_Width;
        private int m_Height;

        public Texture()
        {
        }

        public virtual int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public TextureWrapMode wrapMode { get; set; }

    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        DXT1 = 10,
        DXT5 = 12
    }

    public class Texture2D : Texture
    {
        private readonly int m_W;
        private readonly int m_H;
        private Color[] m_Pixels;
        private bool m_Readable = true;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.ARGB32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Texture2D: negative size " + width + "x" + height);
            }
            m_W = width;
            m_H = height;
            this.format = format;
            mipmapCount = 1;
            if (mipmap)
            {
                for (int s = Math.Max(width, height); s > 1; s /= 2)
                {
                    mipmapCount++;
                }
            }
        }

        public override int width
        {
            get { return m_W; }
            set { throw new InvalidOperationException("Texture2D.width can't be set; make a new texture"); }
        }

        public override int height
        {
            get { return m_H; }
            set { throw new InvalidOperationException("Texture2D.height can't be set; make a new texture"); }
        }

        public TextureFormat format { get; private set; }

        public int mipmapCount { get; private set; }

        private Color[] Pixels
        {
            get
            {
                if (!m_Readable)
                {
                    throw new InvalidOperationException("Texture '" + name + "' is not readable.");
                }
                if (m_Pixels == null)
                {
                    m_Pixels = new Color[m_W * m_H];
                }
                return m_Pixels;
            }
        }

        /// <summary>
        /// Any mip level but 0 throws here, unlike Unity, which keeps every mip level of a
        /// mipmapped texture and reads or writes any of them.
        /// </summary>
        private static void CheckMip(int miplevel)
        {
            if (miplevel != 0)
            {
                throw new ArgumentException("Texture2D stand-in keeps mip level 0 only (asked " + miplevel + ")");
            }
        }

        public Color GetPixel(int x, int y)
        {
            Color[] p = Pixels;
            if (m_W == 0 || m_H == 0)
            {
                return new Color(0f, 0f, 0f, 0f);
            }
            // Wraps or clamps coordinates outside the texture by wrapMode.
            x = Fix(x, m_W);
            y = Fix(y, m_H);
            return p[y * m_W + x];
        }

        private int Fix(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                v %= size;
                return v < 0 ? v + size : v;
            }
            return v < 0 ? 0 : (v >= size ? size - 1 : v);
        }

        public void SetPixel(int x, int y, Color color)
        {
            Color[] p = Pixels;
            if (m_W == 0 || m_H == 0)
            {
                return;
            }
            x = Fix(x, m_W);
            y = Fix(y, m_H);
            p[y * m_W + x] = color;
        }

        /// <summary>The block of pixels, row by row from the bottom; the block must lie inside the
        /// texture.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel)
        {
            CheckMip(miplevel);
            CheckBlock(x, y, blockWidth, blockHeight);
            Color[] p = Pixels;
            Color[] result = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(p, (y + row) * m_W + x, result, row * blockWidth, blockWidth);
            }
            return result;
        }

        public void SetPixels(Color[] colors, int miplevel)
        {
            SetPixels(0, 0, m_W, m_H, colors, miplevel);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
        {
            CheckMip(miplevel);
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("SetPixels: the array holds fewer colors than the block");
            }
            Color[] p = Pixels;
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(colors, row * blockWidth, p, (y + row) * m_W + x, blockWidth);
            }
        }

        private void CheckBlock(int x, int y, int w, int h)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > m_W || y + h > m_H)
            {
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + "+" + w + ">" + m_W + " or " + y + "+" + h + ">" + m_H + ")");
            }
        }

        /// <summary>Nothing to upload; makeNoLongerReadable drops the pixels, later reads throw.</summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            // updateMipmaps is ignored here; in Unity, true rebuilds the lower mip levels from
            // level 0.
            if (makeNoLongerReadable)
            {
                m_Readable = false;
                m_Pixels = null;
            }
        }

    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }

        /// <summary>
        /// Always true and nothing is allocated here; Unity's Create makes the render texture on
        /// the graphics card.
        /// </summary>
        public bool Create()
        {
            return true;
        }
    }
}
