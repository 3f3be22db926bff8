/*
 * Provides shared comparers that order points by y and then by x, both ascending, and order
 * colliders by where their offset lands in world space.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Util
{
    public static class SortingHelper
    {
        public static IComparer<Vector2> Vector2Comparer
        {
            get { return vector2Comparer; }
        }

        public static IComparer<Collider2D> Collider2DComparer
        {
            get { return collider2DComparer; }
        }

        private static IComparer<Vector2> vector2Comparer = new Vector2ComparerImplementation();
        private static IComparer<Collider2D> collider2DComparer = new Collider2DComparerImplementation();

        private class Vector2ComparerImplementation : IComparer<Vector2>
        {
            int IComparer<Vector2>.Compare (Vector2 first, Vector2 second)
            {
                int result = first.y.CompareTo (second.y);
                // Example: (5,2) against (1,3) gives -1 from y alone; (5,2) against (1,2) ties on
                // y, so x decides and gives 1.
                return result == 0 ? first.x.CompareTo (second.x) : result;
            }
        }

        private class Collider2DComparerImplementation : IComparer<Collider2D>
        {
            public virtual int Compare (Collider2D first, Collider2D second)
            {
                // The local offset is added, unscaled and unrotated, to the transform's XY
                // position.
                return Vector2Comparer.Compare ((Vector2)first.transform.position + first.offset, (Vector2)second.transform.position + second.offset);
            }
        }
    }
}
