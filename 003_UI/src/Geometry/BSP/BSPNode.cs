using System.Collections.Generic;
using UnityEngine;

namespace Geometry.BSP
{
    /// <summary>
    /// A node of the clipping tree. A leaf holds a polygon; Split cuts it along a directed line
    /// into a Front child (the part outside the line) and a Back child (the part inside it, see
    /// LineSegment.Classify). A split node passes later lines on to its Back child only, so the
    /// Back chain narrows to the region inside every line, and the Front leaves are the pieces
    /// kept.
    /// </summary>
    public sealed class BSPNode
    {
        public BSPNode(Polygon polygon)
        {
            Polygon = polygon;
        }

        public Polygon Polygon { get; private set; }

        public BSPNode Front { get; private set; }

        public BSPNode Back { get; private set; }

        public bool IsLeaf
        {
            get { return Front == null && Back == null; }
        }

        /// <summary>
        /// Returns true when the line changed the tree: the leaf was cut in two, or it lies wholly
        /// outside the line and is kept whole as a Front child. A leaf wholly inside the line
        /// stays as it is and gives false.
        /// </summary>
        public bool Split(Vector2 start, Vector2 end)
        {
            if (!IsLeaf)
            {
                return Back != null && Back.Split(start, end);
            }

            var front = new List<Vector2>();
            var back = new List<Vector2>();
            int[] indices = Polygon.Indices;
            for (int n = 0, count = indices.Length; n < count; n++)
            {
                Vector2 current = Polygon.Vertices[indices[n]];
                Vector2 next = Polygon.Vertices[indices[(n + 1) % count]];
                var currentSide = LineSegment.Classify(start, end, current);
                var nextSide = LineSegment.Classify(start, end, next);

                if (currentSide != LineSegment.PointClassification.Inside)
                {
                    front.Add(current);
                }
                if (currentSide != LineSegment.PointClassification.Outside)
                {
                    back.Add(current);
                }

                // An edge running from one side to the other adds the crossing point to both.
                if ((currentSide == LineSegment.PointClassification.Inside && nextSide == LineSegment.PointClassification.Outside) ||
                    (currentSide == LineSegment.PointClassification.Outside && nextSide == LineSegment.PointClassification.Inside))
                {
                    Vector2 crossing = LineSegment.Intersect(start, end, current, next);
                    front.Add(crossing);
                    back.Add(crossing);
                }
            }

            bool hasFront = front.Count >= 3;
            bool hasBack = back.Count >= 3;
            if (!hasFront)
            {
                return false;
            }

            Front = new BSPNode(hasBack ? CreatePolygon(front) : Polygon);
            if (hasBack)
            {
                Back = new BSPNode(CreatePolygon(back));
            }
            return true;
        }

        /// <summary>
        /// Removes this leaf's area: its polygon becomes empty.
        /// </summary>
        public void Cull()
        {
            Polygon = new Polygon(new List<Vector2>(), new int[0]);
        }

        private static Polygon CreatePolygon(List<Vector2> vertices)
        {
            var indices = new int[vertices.Count];
            for (int n = 0; n < indices.Length; n++)
            {
                indices[n] = n;
            }
            return new Polygon(vertices, indices);
        }
    }
}
