// Stand-in for the Unity engine's API (UnityEngine.RenderTexture, Graphics, GL): render targets with pixels, Blit copying them, GL.Clear filling the active one.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            SetSize(width, height);
            this.depth = depth;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            temp.Release();
        }

        public void Release()
        {
            DropPixels();
        }

        public void DiscardContents()
        {
            DropPixels();
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            Blit(source, dest, null);
        }

        // The material's shader is not run: a plain copy. RenderTexture.active is left as it was,
        // since the stand-in has no frame rendering that would reset it afterwards.
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
            if (mat != null)
            {
                mat.mainTexture = source;
            }
            if (source != null && dest != null)
            {
                dest.CopyFrom(source);
            }
        }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
        {
            RenderTexture rt = RenderTexture.active;
            if (clearColor && rt != null)
            {
                rt.Fill(backgroundColor);
            }
        }
    }
}
