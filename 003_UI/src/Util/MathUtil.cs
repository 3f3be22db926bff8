using System.Collections.Generic;

namespace Util
{
    public static class MathUtil
    {
        /// <summary>
        /// 0, 1, ... count - 1.
        /// </summary>
        public static IEnumerable<int> Range(int count)
        {
            for (int i = 0; i < count; i++)
            {
                yield return i;
            }
        }

        /// <summary>
        /// Squared distance between two points, for comparisons without a square root.
        /// </summary>
        public static float SquareDistance(float x1, float y1, float x2, float y2)
        {
            float dx = x2 - x1;
            float dy = y2 - y1;
            return dx * dx + dy * dy;
        }
    }
}
