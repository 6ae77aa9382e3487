// Stand-in for the Unity engine's API (UnityEngine.Renderer, SpriteRenderer): what is drawn, in which order and where (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;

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
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }
}
