// Stand-in for the Unity engine's API (UnityEngine.WWW): reads a file:// URL or a plain path from disk at once; other URLs fail (no network).
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private byte[] m_Bytes;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
            if (path.Contains("://"))
            {
                error = "Cannot connect to destination host";
            }
            else if (File.Exists(path))
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            else
            {
                error = "Couldn't open file " + path;
            }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public string url { get; }

        public bool isDone
        {
            get { return true; }
        }

        public string error { get; }

        // A new blank texture on each read, sized as the PNG (art is not decoded).
        public Texture2D texture
        {
            get { return ImageConversion.BlankOfImageSize(m_Bytes); }
        }

        public Texture2D textureNonReadable
        {
            get { return texture; }
        }

        public void Dispose()
        {
            m_Bytes = null;
        }
    }
}
