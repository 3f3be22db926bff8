// Stand-in for the Unity engine: UnityEngine.CircleCollider2D.
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        protected override Vector2 LocalSize
        {
            get { return new Vector2(radius * 2f, radius * 2f); }
        }

        internal override bool Overlaps(Vector2 min, Vector2 max)
        {
            Bounds own = bounds;
            Vector2 center = own.center;
            float worldRadius = Mathf.Max(own.extents.x, own.extents.y);
            Vector2 closest = new Vector2(Mathf.Clamp(center.x, min.x, max.x), Mathf.Clamp(center.y, min.y, max.y));
            return (closest - center).sqrMagnitude <= worldRadius * worldRadius;
        }

        internal override bool Touches(Collider2D other)
        {
            CircleCollider2D circle = other as CircleCollider2D;
            if (circle == null)
            {
                Bounds box = other.bounds;
                return Overlaps(box.min, box.max);
            }
            Bounds own = bounds;
            Bounds theirs = circle.bounds;
            float reach = Mathf.Max(own.extents.x, own.extents.y) + Mathf.Max(theirs.extents.x, theirs.extents.y);
            return ((Vector2)(own.center - theirs.center)).sqrMagnitude < reach * reach;
        }
    }
}
