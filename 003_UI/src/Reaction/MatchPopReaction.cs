using System.Collections.Generic;

namespace Reaction
{
    /// <summary>
    /// Pops a matched group, started by the bubble that made the match.
    /// </summary>
    public class MatchPopReaction : PopReaction
    {
        public MatchPopReaction(Bubble initiator, IEnumerable<Bubble> matches) : base(matches)
        {
            this.Initiator = initiator;
        }

        public Bubble Initiator { get; private set; }

        public override ReactionPriority Priority
        {
            get { return ReactionPriority.Match; }
        }
    }
}
