// Stand-in for the Unity engine's API (UnityEngine.Canvas, CanvasGroup, RenderMode): plain canvas state.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled)
                    {
                        root = c;
                    }
                }
                return root;
            }
        }

        // The nearest enabled canvas on t or its parents.
        internal static Canvas Find(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null && c.enabled)
                {
                    return c;
                }
            }
            return null;
        }

        // The camera events on this canvas are seen through: null (screen pixels) for an overlay canvas.
        internal Camera eventCamera
        {
            get
            {
                Canvas root = rootCanvas;
                return root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
            }
        }

        // The sorting order that applies to this canvas's content.
        internal int effectiveSortingOrder
        {
            get
            {
                Canvas c = this;
                Canvas up;
                while (!c.overrideSorting && (up = Find(c.transform.parent)) != null)
                {
                    c = up;
                }
                return c.sortingOrder;
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        // Whether the enabled groups on t and its parents allow interaction (or raycasts).
        internal static bool Allows(Transform t, bool raycast)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!(raycast ? g.blocksRaycasts : g.interactable))
                    {
                        return false;
                    }
                    if (g.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }
    }
}
