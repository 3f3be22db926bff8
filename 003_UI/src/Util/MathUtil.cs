using System.Collections.Generic;
using UnityEngine;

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

        /// <summary>
        /// Vertical distance between two rows of the hex grid: rows nest, so it is sqrt(3)/2 of a
        /// bubble's size.
        /// </summary>
        public static float GetRowHeight()
        {
            return GlobalState.Instance.Config.bubbles.size * 0.8660254f;
        }

        /// <summary>
        /// Whether the transform's position lies inside the main camera's view, the part of the
        /// board that is in play.
        /// </summary>
        public static bool IsInActivePlayArea(Transform transform)
        {
            Camera camera = Level.MainCamera;
            Vector3 screen = camera.WorldToScreenPoint(transform.position);
            return screen.x >= 0f && screen.x <= camera.pixelWidth && screen.y >= 0f && screen.y <= camera.pixelHeight;
        }
    }
}
