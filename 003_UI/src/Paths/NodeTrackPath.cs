using System.Collections.Generic;
using UnityEngine;

namespace Paths {
    /// <summary>
    /// A track through a list of nodes, travelled at a given distance per call. A looping track
    /// runs from the last node back to the first and is never complete; an open one is complete
    /// at its last node.
    /// </summary>
    public sealed class NodeTrackPath : Path {
        private readonly List<Vector3> nodes;
        private readonly bool loop;
        private int next;
        private Vector3 position;

        public NodeTrackPath(IEnumerable<Vector3> nodes, bool loop) {
            this.nodes = new List<Vector3>(nodes);
            this.loop = loop;
            position = this.nodes.Count > 0 ? this.nodes[0] : Vector3.zero;
            next = 1;
        }

        public bool Complete { get { return !loop && next >= nodes.Count; } }

        public Vector3 Advance(float distance) {
            while (distance > 0f && !Complete && nodes.Count > 1) {
                var target = nodes[next % nodes.Count];
                var step = Vector3.Distance(position, target);
                if (step > distance) {
                    position = Vector3.MoveTowards(position, target, distance);
                    break;
                }
                distance -= step;
                position = target;
                next = loop ? (next + 1) % nodes.Count : next + 1;
            }
            return position;
        }
    }
}
