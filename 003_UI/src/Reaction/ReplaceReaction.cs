/*
 * Changes every live, non-invincible listed bubble to the given type, giving it that type's
 * definition and colour and marking it Replaced.
 */
using System.Collections.Generic;

namespace Reaction
{
    /// <summary>
    /// Turns the bubbles into bubbles of another type (and its colour).
    /// </summary>
    public class ReplaceReaction : BubbleReaction
    {
        private readonly BubbleType type;

        public ReplaceReaction(IEnumerable<Bubble> bubbles, BubbleType type) : base(bubbles)
        {
            this.type = type;
        }

        public override ReactionPriority Priority
        {
            get { return ReactionPriority.Replace; }
        }

        protected override void Act()
        {
            BubbleFactory factory = BubbleFactory.GetFactory();
            foreach (Bubble bubble in this.Bubbles)
            {
                if (!bubble.IsAlive || bubble.IsInvincible)
                {
                    continue;
                }
                // The level's per-type counts follow the change, e.g. a red bubble turned blue
                // takes one from red and adds one to blue; this reads bubble.type before it is
                // overwritten.
                if (Level.levelState != null)
                {
                    Level.levelState.ChangeTypeCount(bubble.type, -1);
                    Level.levelState.ChangeTypeCount(this.type, 1);
                }
                // The definition is set first because the colour is read from it.
                bubble.definition = factory.GetDefinition(this.type);
                bubble.type = this.type;
                bubble.Color = bubble.definition.Color;
                bubble.State = BubbleState.Replaced;
            }
        }
    }
}
