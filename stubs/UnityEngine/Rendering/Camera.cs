// Stand-in for the Unity engine's API (UnityEngine.Camera): the main camera and orthographic screen/world conversion (rotation ignored); Render draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float m_Aspect = -1f;

        // The enabled camera, on an active object, tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    if (cam.enabled && cam.gameObject.activeInHierarchy && cam.gameObject.tag == "MainCamera")
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;

        public RenderTexture targetTexture { get; set; }

        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        // Width over height of the target, unless set.
        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; }
            set { m_Aspect = value; }
        }

        public void Render()
        {
        }

        /// <summary>
        /// Always the orthographic mapping, while Unity cameras are perspective by default and then
        /// map screen points through the frustum; e.g. size 5, aspect 2, camera at x 0: screen x 0
        /// gives world x -10.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x / pixelWidth * 2f - 1f) * orthographicSize * aspect,
                p.y + (position.y / pixelHeight * 2f - 1f) * orthographicSize, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(((position.x - p.x) / (orthographicSize * aspect) + 1f) * 0.5f * pixelWidth,
                ((position.y - p.y) / orthographicSize + 1f) * 0.5f * pixelHeight, position.z - p.z);
        }
    }
}
