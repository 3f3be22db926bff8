/*
 * Checks recursively whether a node reaches a root node through neighbour links it can path
 * through, recording each node it visits. count marks the live prefix of a reused list, so Reset
 * forgets earlier visits without reallocating. Visited yields the nodes explored since the last
 * Reset.
 */
using System.Collections.Generic;

namespace Graph {
    public class RootFinder {
        private int count;
        private readonly List<GraphNode> visited = new List<GraphNode>(32);

        public IEnumerable<GraphNode> Visited {
           get {
                for (var i = 0; i < count; ++i) {
                    yield return visited[i];
                }
            }
        }
        
        public void Reset() {
            count = 0;
        }

        public bool Contains(GraphNode node) {
            // Entries at or beyond count are left over from earlier runs, so the index test makes
            // them count as unvisited.
            return visited.Contains(node) && (visited.IndexOf(node) < count);
        }
        
        /// <summary>
        /// The search stops at the first root it finds, and true propagates up the recursion.
        /// Visits made by earlier calls since the last Reset are also skipped.
        /// </summary>
        public bool IsConnectedToRoot(GraphNode node) {
            AddVisitedNode(node);

            var result = node.IsRoot;
            
            if (!result) {
                foreach (var other in node.Neighbors) {
                    if (Contains(other) || !node.CanPathThrough(other)) {
                        continue;
                    }

                    if (IsConnectedToRoot(other)) {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }
        
        private void AddVisitedNode(GraphNode node) {
            // The list only grows when every slot is in use; otherwise a stale slot is
            // overwritten.
            if (count >= visited.Count) {
                visited.Add(null);
            }

            visited[count] = node;
            ++count;
        }
    }
}
