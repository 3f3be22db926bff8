using System;
using System.Collections;
using System.Collections.Generic;

namespace Reaction
{
    /// <summary>
    /// Anything that should be a game reaction to a game event is declared here.
    /// </summary>
    public interface GameReaction
    {
        /// <summary>
        /// Triggers when the reaction is ready to run (based on another condition)
        /// Examples would be a bubble that might wait until a row is finished being placed
        /// </summary>
        event Action<GameReaction> OnReady;

        /// <summary>
        /// Triggers when the reaction is complete (after Run() finishes)
        /// </summary>
        event Action<GameReaction> OnComplete;

        /// <summary>
        /// Taken from ReactionPriority, whose values run from Visual (0) to Replace (4).
        /// </summary>
        ReactionPriority Priority { get; }

        /// <summary>
        /// Called on app/scene/board load so that any extra things like caches/factories can be instantiated
        /// </summary>
        void Prepare();

        /// <summary>
        /// Run this reaction, and fire off the OnComplete event when complete
        /// </summary>
        IEnumerator Run();
    }
}
