/*
 * A polygon given as an indexed outline: Indices lists positions in Vertices in outline order, so
 * vertices can be shared. The IEnumerable constructor copies the vertices into a new list, while
 * the List constructor keeps the caller's list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Geometry
{
    public class Polygon
    {
        public Polygon(List<Vector2> vertices, int[] indices)
        {
            Vertices = vertices;
            Indices = indices;
        }

        public Polygon(IEnumerable<Vector2> vertices, int[] indices) : this(new List<Vector2>(vertices), indices)
        {
        }

        public List<Vector2> Vertices { get; private set; }

        public int[] Indices { get; private set; }
    }
}
