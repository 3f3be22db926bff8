// Stand-in for the Unity engine: UnityEngine.BoxCollider2D.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        protected override Vector2 LocalSize
        {
            get { return size; }
        }
    }
}
