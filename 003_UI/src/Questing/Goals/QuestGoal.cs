/*
 * Quest objective tracking progress toward a target, initialised with string restrictions and
 * restartable.
 */
using System.Collections.Generic;

namespace Questing.Goals
{
    public interface QuestGoal
    {
        int Progress { get; }
        int Target { get; }

        void Initialize(List<string> restrictions, int target);
        void Restart();
    }
}
