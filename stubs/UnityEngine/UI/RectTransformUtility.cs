// Stand-in for the Unity engine's API (UnityEngine.RectTransformUtility): screen points against RectTransforms; no camera = screen pixels.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            float z = rect.position.z;
            // This stub always returns true and keeps the rect's world z. Unity casts a ray onto
            // the rect's plane, honouring rotation, and returns false when the ray misses it.
            worldPoint = cam == null
                ? new Vector3(screenPoint.x, screenPoint.y, z)
                : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, z - cam.transform.position.z));
            worldPoint.z = z;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
            {
                return false;
            }
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3[] corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            // This stub tests the screen-space bounding box of the corners, with the max edge
            // excluded. For a rotated rect this differs from Unity's test in the rect's own plane.
            float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
            foreach (Vector3 corner in corners)
            {
                Vector3 p = cam == null ? corner : cam.WorldToScreenPoint(corner);
                xMin = System.Math.Min(xMin, p.x);
                yMin = System.Math.Min(yMin, p.y);
                xMax = System.Math.Max(xMax, p.x);
                yMax = System.Math.Max(yMax, p.y);
            }
            return screenPoint.x >= xMin && screenPoint.x < xMax && screenPoint.y >= yMin && screenPoint.y < yMax;
        }
    }
}
