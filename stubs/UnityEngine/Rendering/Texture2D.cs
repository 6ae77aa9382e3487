// Stand-in for the Unity engine's API (UnityEngine.Texture2D): a texture with real pixels read, written and copied from the active render texture.
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            m_Opaque = textureFormat == TextureFormat.RGB24;
            SetSize(width, height);
        }

        // Blank placeholder art (Resources.Load, WWW of non-PNG data).
        internal Texture2D() : this(2, 2)
        {
        }

        public TextureFormat format { get; private set; }

        public Color GetPixel(int x, int y)
        {
            return pixels[Index(x, y)];
        }

        public Color32[] GetPixels32()
        {
            Color[] p = pixels;
            Color32[] result = new Color32[p.Length];
            for (int i = 0; i < p.Length; i++)
            {
                result[i] = p[i];
            }
            return result;
        }

        public void SetPixel(int x, int y, Color color)
        {
            Store(Index(x, y), color);
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, width, height, colors);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors.Length < blockWidth * blockHeight || x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height)
            {
                throw new ArgumentException("SetPixels: block or array does not fit the texture");
            }
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    Store((y + j) * width + x + i, colors[j * blockWidth + i]);
                }
            }
        }

        /// <summary>
        /// Does nothing: Blit copies the in-memory pixels, so SetPixel changes reach it at once,
        /// whereas Unity's Blit sees them only after Apply; makeNoLongerReadable leaves the texture
        /// readable.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        // Copies from RenderTexture.active (or the screen, which keeps no pixels, when it is null).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture rt = RenderTexture.active;
            int srcW = rt != null ? rt.width : Screen.width;
            int srcH = rt != null ? rt.height : Screen.height;
            int sx = (int)source.x, sy = (int)source.y;
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    int fx = sx + i, fy = sy + j, tx = destX + i, ty = destY + j;
                    if (fx < 0 || fy < 0 || fx >= srcW || fy >= srcH || tx < 0 || ty < 0 || tx >= width || ty >= height)
                    {
                        continue;
                    }
                    // With no active render texture each pixel becomes transparent black (opaque
                    // for RGB24), not what Unity's screen shows; pixels outside either texture are
                    // skipped.
                    Store(ty * width + tx, rt != null ? rt.pixels[fy * srcW + fx] : default(Color));
                }
            }
        }

        private int Index(int x, int y)
        {
            return Wrap(y, height) * width + Wrap(x, width);
        }

        private int Wrap(int v, int size)
        {
            return wrapMode == TextureWrapMode.Repeat ? ((v % size) + size) % size : Math.Clamp(v, 0, size - 1);
        }
    }
}
