/*
 * Makes every listed bubble fall when the reaction acts, with no alive or invincible check; Add
 * lets more bubbles join the list before then.
 */
using System.Collections.Generic;

namespace Reaction
{
    /// <summary>
    /// Makes the bubbles fall; more can join until it starts.
    /// </summary>
    public class CullReaction : BubbleReaction
    {
        public CullReaction(Bubble bubble) : this(new[] { bubble })
        {
        }

        public CullReaction(IEnumerable<Bubble> bubbles) : base(bubbles)
        {
        }

        public override ReactionPriority Priority
        {
            get { return ReactionPriority.Cull; }
        }

        public void Add(Bubble bubble)
        {
            // Null and duplicate bubbles are skipped, keeping the list as distinct as the base
            // constructor makes it.
            if (bubble != null && !this.Bubbles.Contains(bubble))
            {
                this.Bubbles.Add(bubble);
            }
        }

        protected override void Act()
        {
            foreach (Bubble bubble in this.Bubbles)
            {
                bubble.MakeBubbleFall();
            }
        }
    }
}
