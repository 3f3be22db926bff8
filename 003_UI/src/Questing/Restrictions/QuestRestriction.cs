/*
 * Condition built from integer data that tests each GameEvent against a target, and can be
 * restarted.
 */
using System.Collections.Generic;

namespace Questing.Restrictions
{
    public interface QuestRestriction
    {
        bool ForceComplete { get; }

        void Restart();
        void Initialize(List<int> data);
        bool Pass(GameEvent gameEvent, int target);
    }
}
