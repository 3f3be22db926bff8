/*
 * Runs breadth-first and depth-first traversals over GraphElement nodes. A strategy supplied by
 * the caller updates the result through ref and returns whether that node's neighbours should be
 * explored. Both searches share the static nodes and visited collections and empty them before
 * returning, so one search must finish before another starts. Touching links are followed only
 * when includeTouching is set.
 */
using System.Collections.Generic;
using System.Linq;

namespace Graph {
    public static class GraphSearch {
        private static List<GraphNode> nodes = new List<GraphNode>();
        private static HashSet<GraphNode> visited = new HashSet<GraphNode>();

        public static class Method<T, ReturnType> where T : GraphElement<T> {
            /// <summary>
            /// Returning false still keeps whatever the strategy wrote into value, but stops the
            /// search from expanding past this node.
            /// </summary>
            public delegate bool Delegate(T instance, ref ReturnType value);
        }

        /// <summary>
        /// The list is processed level by level, with start..end marking the current frontier. For
        /// example, if the origin has two neighbours, the first pass handles index 0 and appends
        /// two nodes, so end becomes 3 and the next pass handles indices 1 and 2.
        /// </summary>
        public static ReturnType BreadthFirst<T, ReturnType>(
            T origin,
            ReturnType startValue,
            Method<T, ReturnType>.Delegate strategy,
            bool includeTouching = false
        ) where T : GraphElement<T> {
            var result = startValue;
            var start = 0;
            var end = 1;

            nodes.Add(origin);
            while (start < end) {
                for (var i = start; i < end; ++i) {
                    visited.Add(nodes[i]);

                    if (strategy((T) nodes[i], ref result)) {
                        foreach (var node in GetNeighbors(nodes[i], includeTouching)) {
                            var instance = (T) node;
                            if (!visited.Contains(instance)) {
                                nodes.Add(instance);
                                // Nodes are marked visited when they are discovered, not when they
                                // are processed, so a node reachable from two frontier nodes
                                // enters the list only once.
                                visited.Add(instance);
                            }
                        }
                    }
                }

                start = end;
                end = nodes.Count;
            }

            // Both shared collections are emptied so the next call starts with no leftover nodes
            // or visited marks.
            visited.Clear();
            nodes.Clear();

            return result;
        }

        public static ReturnType DepthFirst<T, ReturnType>(
            T origin, 
            ReturnType startValue, 
            Method<T, ReturnType>.Delegate strategy,
            bool includeTouching = false
        ) where T : GraphElement<T> {
            // The search goes deep through recursion, so stack depth grows with the longest
            // explored path. Only visited needs clearing because the nodes list is not used here.
            var result = Descend(origin, startValue, strategy, includeTouching);

            visited.Clear();

            return result;
        }

        private static ReturnType Descend<T, ReturnType>(
            T origin, 
            ReturnType startValue, 
            Method<T, ReturnType>.Delegate strategy,
            bool includeTouching = false
        ) where T : GraphElement<T> {
            var result = startValue;

            // The node is marked before the strategy runs, so cycles back to it are skipped. The
            // result is passed through every recursive call in turn.
            visited.Add(origin);

            if (strategy(origin, ref result)) {
                foreach (var node in GetNeighbors(origin, includeTouching)) {
                    var instance = (T) node;
                    if (!visited.Contains(instance)) {
                        result = Descend(instance, result, strategy, includeTouching);
                    }
                }
            }

            return result;
        }

        private static IEnumerable<GraphNode> GetNeighbors(GraphNode origin, bool includeTouching) {
            // Neighbors come first, then Touching. A node that appears in both is filtered out by
            // the visited checks.
            return includeTouching ? origin.Neighbors.Concat(origin.Touching) : origin.Neighbors;
        }
    }
}
