/*
 * Pops every listed bubble except invincible ones, which stay in the grid.
 */
using System.Collections.Generic;

namespace Reaction
{
    /// <summary>
    /// Pops the bubbles (invincible ones stay).
    /// </summary>
    public class PopReaction : BubbleReaction
    {
        public PopReaction(Bubble bubble) : this(new[] { bubble })
        {
        }

        public PopReaction(IEnumerable<Bubble> bubbles) : base(bubbles)
        {
        }

        public override ReactionPriority Priority
        {
            get { return ReactionPriority.Pop; }
        }

        protected override void Act()
        {
            foreach (Bubble bubble in this.Bubbles)
            {
                // Skipped bubbles stay, but the base Run still checks the former neighbours of
                // every listed bubble, popped or not, for a root.
                if (!bubble.IsInvincible)
                {
                    bubble.Pop();
                }
            }
        }
    }
}
