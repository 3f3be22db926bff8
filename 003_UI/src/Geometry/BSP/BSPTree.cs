/*
 * Clips a polygon by subtracting others from it, using a BSP tree whose root starts as the whole
 * polygon. Subtract splits the tree along each edge of the subtracted polygon, walked in reverse
 * direction. GetFrontLeaves then collects the polygons held by leaves reached as front children,
 * which are the resulting pieces.
 */
using System.Collections.Generic;

namespace Geometry.BSP
{
    public sealed class BSPTree
    {
        public BSPTree(Polygon polygon)
        {
            Root = new BSPNode(polygon);
        }

        public BSPNode Root { get; private set; }

        public List<Polygon> GetFrontLeaves()
        {
            if (Root.IsLeaf)
            {
                // A root that was never split is itself the only piece.
                return new List<Polygon> {Root.Polygon};
            }
            // The recursion adds to this list and returns it.
            return GetFrontLeaves(new List<Polygon>(), Root);
        }

        public void Subtract(Polygon polygon)
        {
            var split = false;
            // The modulo wraps the last index back to the first, so the closing edge is split
            // along too. For example, with 4 indices, n=3 pairs indices 0 and 3.
            for (int n = 0, nCount = polygon.Indices.Length; n < nCount; n++)
            {
                // The non-short-circuit | makes Root.Split run for every edge, even after one has
                // returned true. split ends up true if any edge split.
                split = split | Root.Split(
                        polygon.Vertices[polygon.Indices[(n + 1) % nCount]], // first point order swapped to be back facing
                        polygon.Vertices[polygon.Indices[n]]); // second point order swapped to be back facing
            }
            // When no edge split the tree and the root is still one leaf, the root is culled
            // instead.
            if (!split && Root.IsLeaf)
            {
                Root.Cull();
            }
        }
        
        private List<Polygon> GetFrontLeaves(List<Polygon> leaves, BSPNode node)
        {
            // Only front children that are leaves are collected. Back subtrees are still searched,
            // because they can hold front leaves further down.
            if (node.Front != null)
            {
                if (node.Front.IsLeaf)
                {
                    leaves.Add(node.Front.Polygon);
                }
                GetFrontLeaves(leaves, node.Front);
            }
            if (node.Back != null)
            {
                GetFrontLeaves(leaves, node.Back);
            }
            return leaves;
        }
    }
}
