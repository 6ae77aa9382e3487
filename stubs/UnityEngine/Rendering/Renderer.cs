// Stand-in for the Unity engine's API (UnityEngine.Renderer, SpriteRenderer): what is drawn, in which order and where (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(Shader.Find("Sprites/Default"));
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { m_Material = value; }
        }

        // World-space bounds (rotation ignored).
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public bool flipX { get; set; }

        public bool flipY { get; set; }

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return base.bounds;
                }
                Bounds local = sprite.bounds;
                Vector3 c = local.center, s = transform.lossyScale, p = transform.position;
                return new Bounds(new Vector3(p.x + (flipX ? -c.x : c.x) * s.x, p.y + (flipY ? -c.y : c.y) * s.y, p.z),
                    new Vector3(local.size.x * Mathf.Abs(s.x), local.size.y * Mathf.Abs(s.y), 0f));
            }
        }
    }
}
