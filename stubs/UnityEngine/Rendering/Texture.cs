// Stand-in for the Unity engine's API (UnityEngine.Texture, TextureFormat, TextureWrapMode, FilterMode): size, sampling settings and the pixels kept in memory.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum FilterMode
    {
        Bilinear = 1
    }

    public class Texture : Object
    {
        private Color[] m_Pixels;
        private int m_Width;
        private int m_Height;
        internal bool m_Opaque;

        protected Texture()
        {
        }

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }

        public TextureWrapMode wrapMode { get; set; }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public int anisoLevel { get; set; } = 1;

        // Bottom row first, as the engine orders them; allocated on first use.
        internal Color[] pixels
        {
            get
            {
                if (m_Pixels == null)
                {
                    m_Pixels = new Color[m_Width * m_Height];
                    if (m_Opaque)
                    {
                        Array.Fill(m_Pixels, new Color(0f, 0f, 0f, 1f));
                    }
                }
                return m_Pixels;
            }
        }

        internal void SetSize(int w, int h)
        {
            m_Width = w;
            m_Height = h;
            m_Pixels = null;
        }

        internal void DropPixels()
        {
            m_Pixels = null;
        }

        internal void Store(int index, Color c)
        {
            if (m_Opaque)
            {
                c.a = 1f;
            }
            pixels[index] = c;
        }

        internal void Fill(Color c)
        {
            Color[] p = pixels;
            for (int i = 0; i < p.Length; i++)
            {
                Store(i, c);
            }
        }

        // Nearest-pixel copy of the whole source, scaled to this texture's size.
        internal void CopyFrom(Texture source)
        {
            Color[] src = source.pixels;
            for (int y = 0; y < m_Height; y++)
            {
                // Each destination pixel takes the source pixel at floor(index × source size / own
                // size), e.g. own width 2 from source width 4 maps x 1 to 2; filterMode is not
                // consulted, whereas Unity's Blit samples with the source's filter mode.
                int row = (int)((long)y * source.m_Height / m_Height) * source.m_Width;
                for (int x = 0; x < m_Width; x++)
                {
                    Store(y * m_Width + x, src[row + (int)((long)x * source.m_Width / m_Width)]);
                }
            }
        }
    }
}
