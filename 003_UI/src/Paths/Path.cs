using UnityEngine;

namespace Paths {
    /// <summary>
    /// Advance returns a position, and Complete tells when the path has been fully travelled.
    /// </summary>
    public interface Path {
        /// <summary>
        /// Is the path finished
        /// </summary>
        bool Complete { get; }

        /// <summary>
        /// Move [distance] down this path
        /// </summary>
        Vector3 Advance(float distance);
    }
}
