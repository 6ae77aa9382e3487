// Stand-in for the Unity UI package's API (UnityEngine.UI ScrollRect, AspectRatioFitter): scroll position from content and viewport corners; fitter state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this one has no drag or scroll input, inertia, elasticity,
    /// scrollbars or onValueChanged. It only reads and moves content through world corners.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private RectTransform viewRect
        {
            get { return viewport != null ? viewport : transform as RectTransform; }
        }

        // 0 = content's left/bottom edge at the view's, 1 = right/top edge at the view's.
        private float GetNormalizedPosition(int axis)
        {
            if (content == null)
            {
                return 0f;
            }
            float viewMin, viewSize, contentMin, contentSize;
            Extent(viewRect, axis, out viewMin, out viewSize);
            Extent(content, axis, out contentMin, out contentSize);
            if (contentSize <= viewSize)
            {
                return viewMin > contentMin ? 1f : 0f;
            }
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (content == null)
            {
                return;
            }
            float viewMin, viewSize, contentMin, contentSize;
            Extent(viewRect, axis, out viewMin, out viewSize);
            Extent(content, axis, out contentMin, out contentSize);
            float shift = viewMin - value * (contentSize - viewSize) - contentMin;
            Vector3 p = content.position;
            if (axis == 0)
            {
                p.x += shift;
            }
            else
            {
                p.y += shift;
            }
            content.position = p;
        }

        private static void Extent(RectTransform rect, int axis, out float min, out float size)
        {
            Vector3[] c = new Vector3[4];
            rect.GetWorldCorners(c);
            float a = axis == 0 ? c[0].x : c[0].y;
            float b = axis == 0 ? c[2].x : c[2].y;
            min = System.Math.Min(a, b);
            size = System.Math.Abs(b - a);
        }
    }

    /// <summary>
    /// This stub only stores the ratio. Unity's fitter also has an aspect mode and resizes the
    /// RectTransform.
    /// </summary>
    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }
}
