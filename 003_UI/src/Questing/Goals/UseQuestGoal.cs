/*
 * Quest goal counting each BoosterActivatedEvent that passes its restrictions.
 */
using Analytics.Events;

namespace Questing.Goals
{
    public class UseQuestGoal : BaseQuestGoal<BoosterActivatedEvent>
    {
    }
}
