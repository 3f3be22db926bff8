/*
 * Reaction priority tiers, from Visual (0) up to Replace (4).
 */
namespace Reaction
{
    public enum ReactionPriority
    {
        Visual, Match, Pop, Cull, Replace
    }
}
