/*
 * Helpers for 2D lines used by the clipping code. Classify tells which side of a directed line a
 * point lies on, or whether it lies on the line. Intersect finds where two lines cross.
 */
using UnityEngine;

namespace Geometry
{
    public static class LineSegment
    {
        public enum PointClassification
        {
            Inside,
            Outside,
            Colinear
        }

        public static PointClassification Classify(Vector2 start, Vector2 end, Vector2 point)
        {
            float signedArea = (end - start).Cross(point - start);
            // The signed area works as a tolerance band, so points that come within an area of 1
            // of the line count as on it. For example, with the usual 2D cross, start (0,0), end
            // (10,0) and point (5,0.05) give 0.5, which is Colinear.
            if (Mathf.Abs(signedArea) <= 1)
            {
                return PointClassification.Colinear;
            }
            return signedArea < 0 ? PointClassification.Inside : PointClassification.Outside;
        }

        public static Vector2 Intersect(Vector2 start1, Vector2 end1, Vector2 start2, Vector2 end2)
        {
            Vector2 r = (end1 - start1);
            Vector2 s = (end2 - start2);
            float rs = r.Cross(s); //cross product of segments
            // Parallel or zero-length lines have a cross product near zero and no single crossing,
            // so the zero vector is returned.
            if (Mathf.Abs(rs) <= Mathf.Epsilon)
            {
                return default(Vector2);
            }
            // t is the parameter along the second line. The result is not limited to either
            // segment's endpoints.
            float t = (start2 - start1).Cross(r) / rs;
            return (start2 + (s * t));  
        }
    }
}
