// Stand-in for the Unity engine's API (UnityEngine.Physics2D, RaycastHit2D, Collider2D, BoxCollider2D): queries answered from collider geometry (rotation ignored).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        // Nearest first; a ray starting inside a collider hits it at distance 0.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                // Colliders the ray starts in are always hit, as in Unity with its default
                // Physics2D.queriesStartInColliders true; there is no such setting here to turn it
                // off.
                float t = c.RayEnter(origin, dir, distance);
                if (t >= 0f)
                {
                    hits.Add(new RaycastHit2D(c, origin + dir * t, t));
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return OverlapPointAll(point, layerMask).FirstOrDefault();
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Where(c => c.OverlapPoint(point)).ToArray();
        }

        private static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0);
        }
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Collider2D collider { get; }

        public Vector2 point { get; }

        public float distance { get; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        // World-space bounds.
        public virtual Bounds bounds
        {
            get { Vector2 c = center; return new Bounds(new Vector3(c.x, c.y, transform.position.z), Vector3.zero); }
        }

        internal Vector2 center
        {
            get
            {
                Vector3 p = transform.position, s = transform.lossyScale;
                return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            }
        }

        public virtual bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }

        // Distance along the (unit) ray where it enters the bounds, or -1 when it misses.
        internal virtual float RayEnter(Vector2 origin, Vector2 dir, float maxDistance)
        {
            Bounds b = bounds;
            float tMin = 0f, tMax = maxDistance;
            return Slab(origin.x, dir.x, b.min.x, b.max.x, ref tMin, ref tMax) && Slab(origin.y, dir.y, b.min.y, b.max.y, ref tMin, ref tMax) ? tMin : -1f;
        }

        private static bool Slab(float o, float d, float lo, float hi, ref float tMin, ref float tMax)
        {
            if (Math.Abs(d) < 1e-7f)
            {
                return o >= lo && o <= hi;
            }
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        public override Bounds bounds
        {
            get
            {
                Vector2 c = center;
                Vector3 s = transform.lossyScale;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0f));
            }
        }
    }
}
