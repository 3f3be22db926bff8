// Stand-in for the Unity engine: UnityEngine.Collider2D, a shape placed at its transform's position plus offset.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        /// <summary>The Rigidbody2D on this object or the nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        /// <summary>The world-space box around the shape; the offset is not scaled, rotation is ignored.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 center = transform.position + (Vector3)offset;
                Vector3 scale = transform.lossyScale;
                Vector2 size = LocalSize;
                return new Bounds(center, new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), 0f));
            }
        }

        protected abstract Vector2 LocalSize { get; }

        /// <summary>Whether the shape meets the box from min to max (both world-space).</summary>
        internal virtual bool Overlaps(Vector2 min, Vector2 max)
        {
            Bounds own = bounds;
            return own.min.x <= max.x && own.max.x >= min.x && own.min.y <= max.y && own.max.y >= min.y;
        }

        /// <summary>Whether the two shapes meet: a box is its bounds, a circle answers for itself.</summary>
        internal virtual bool Touches(Collider2D other)
        {
            if (other is CircleCollider2D)
            {
                return other.Touches(this);
            }
            Bounds box = other.bounds;
            return Overlaps(box.min, box.max);
        }
    }
}
