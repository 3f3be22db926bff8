/*
 * Contract for turning an array of 2D vertices into triangle indices.
 */
using UnityEngine;

public interface IRageTriangulator
{
    int[] Triangulate(Vector2[] verts);
}
