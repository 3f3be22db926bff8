using System.Collections.Generic;

namespace Graph
{
    /// <summary>
    /// A graph node whose neighbours are of its own type, so searches over it need no casts.
    /// </summary>
    public interface GraphElement<T> : GraphNode where T : GraphElement<T>
    {
        new IEnumerable<T> Neighbors { get; }
    }
}
