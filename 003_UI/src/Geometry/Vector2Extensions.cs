/*
 * Gives the 2D cross product, which is positive when other turns counterclockwise, so (1,0) with
 * (0,1) gives 1.
 */
using UnityEngine;
namespace Geometry {
	public static class Vector2Extensions {
		public static float Cross(this Vector2 vector, Vector2 other) {
			return vector.x * other.y - vector.y * other.x;
		}
	}
}
