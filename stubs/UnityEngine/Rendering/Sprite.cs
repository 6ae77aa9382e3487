// Stand-in for the Unity engine's API (UnityEngine.Sprite): a rectangle of a texture with its pivot and pixels-per-unit.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        // Blank placeholder art for Resources.Load.
        internal Sprite() : this(new Texture2D(), new Rect(0f, 0f, 2f, 2f), new Vector2(1f, 1f), 100f)
        {
        }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivotPixels, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            pivot = pivotPixels;
            this.pixelsPerUnit = pixelsPerUnit;
        }

        public Texture2D texture { get; }

        public Rect rect { get; }

        // In pixels from the rect's bottom-left corner, as the engine reports it.
        public Vector2 pivot { get; }

        public float pixelsPerUnit { get; }

        // Local-space bounds, in units.
        public Bounds bounds
        {
            get
            {
                return new Bounds(new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f),
                    new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
            }
        }

        // pivot is normalised (0..1 of the rect), as in the engine.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (rect.x < 0f || rect.y < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite: the rect lies outside the texture");
                return null;
            }
            return new Sprite(texture, rect, new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit);
        }
    }
}
