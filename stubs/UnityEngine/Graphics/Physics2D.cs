// Stand-in for the Unity engine: UnityEngine.Physics2D, plain box queries over the live enabled colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// All three queries go through Overlap's axis-aligned box test; BoxCastAll tests one box
    /// spanning the start and end, and returns hits unsorted with no distance, point or normal,
    /// unlike Unity.
    /// </summary>
    public static class Physics2D
    {
        /// <summary>The angle is ignored: boxes stay axis-aligned. The cast sweeps the box along direction * distance.</summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            Vector2 min = origin - size * 0.5f;
            Vector2 max = origin + size * 0.5f;
            Vector2 sweep = direction.normalized * distance;
            Vector2 end = min + sweep;
            List<Collider2D> found = Overlap(Vector2.Min(min, end), Vector2.Max(max, max + sweep), layerMask);
            RaycastHit2D[] hits = new RaycastHit2D[found.Count];
            for (int i = 0; i < hits.Length; i++)
            {
                hits[i] = new RaycastHit2D(found[i]);
            }
            return hits;
        }

        public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results, int layerMask)
        {
            List<Collider2D> found = Overlap(point - size * 0.5f, point + size * 0.5f, layerMask);
            int count = Mathf.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, count);
            return count;
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            return Overlap(Vector2.Min(pointA, pointB), Vector2.Max(pointA, pointB), layerMask).ToArray();
        }

        private static List<Collider2D> Overlap(Vector2 min, Vector2 max, int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Overlaps(min, max))
                {
                    found.Add(collider);
                }
            }
            return found;
        }
    }
}
