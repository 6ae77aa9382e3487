// Stand-in for the Unity engine's API (UnityEngine.RectTransform): anchors, pivot, size; anchoredPosition relative to the anchors in the parent rect.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_sizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return (Vector2)m_localPosition - AnchorReference(); }
            set
            {
                Vector2 r = AnchorReference();
                m_localPosition = new Vector3(value.x + r.x, value.y + r.y, m_localPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                RectTransform p = m_parent as RectTransform;
                Vector2 size = m_sizeDelta + (p == null ? Vector2.zero : Vector2.Scale(p.rect.size, m_anchorMax - m_anchorMin));
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        // Bottom-left, top-left, top-right, bottom-right in world space.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // Unity logs an error and returns when the array is null or has fewer than four
            // elements, but this stub makes no such check, so such an array makes these writes
            // throw.
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        // Where anchoredPosition zero puts the pivot, in the parent's local space.
        private Vector2 AnchorReference()
        {
            RectTransform p = m_parent as RectTransform;
            if (p == null)
            {
                return Vector2.zero;
            }
            Rect r = p.rect;
            Vector2 a = m_anchorMin + Vector2.Scale(m_anchorMax - m_anchorMin, m_pivot);
            return r.position + Vector2.Scale(r.size, a);
        }
    }
}
