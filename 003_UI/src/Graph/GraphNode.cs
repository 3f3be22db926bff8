/*
 * Comparable graph node with a settable distance from the root, separate child (Neighbors) and
 * all-adjacent (Touching) views, and detach and path-through checks.
 */
using System.Collections.Generic;

namespace Graph
{
    public interface GraphNode : System.IComparable<GraphNode>
    {
        bool IsRoot { get; }

        uint DistanceFromRoot { get; set; }

        int EdgeCount { get; }

        //children
        IEnumerable<GraphNode> Neighbors { get; }

        //all nodes touching
        IEnumerable<GraphNode> Touching { get; }

        void DisconnectAll();

        void RemoveFromGraph();

        bool CanPathThrough(GraphNode node);
    }
}
