/*
 * Counts game events of one type toward a target. Initialize builds restrictions from keys and
 * calls Restart, which zeroes progress, restarts each restriction and subscribes MakeProgress to
 * EventType. Each event raises progress by one only if every restriction passes.
 */
using System.Linq;
using System.Collections.Generic;

namespace Questing.Goals
{
    using Questing.Restrictions;

    public class BaseQuestGoal<EventType> : QuestGoal where EventType : GameEvent
    {
        public int Progress
        {
            get
            {
                int progress;
                // Once at least one event has counted, any restriction flagged ForceComplete makes
                // the goal report Target. While progress is 0, the real count is reported.
                if (this.progress > 0 && this.restrictions.Any(r => r.ForceComplete))
                {
                    progress = this.Target;
                }
                else
                {
                    progress = this.progress;
                }

                return progress;
            }
        }

        public int Target { get; protected set; }

        private List<QuestRestriction> restrictions;

        protected int progress;

        public void Initialize(List<string> restrictions, int target)
        {
            this.Target = target;

            QuestRestrictionFactory restrictionFactory = GlobalState.QuestService.RestrictionFactory;
            this.restrictions = restrictions.Select(key => restrictionFactory.CreateRestriction(key)).ToList();

            this.Restart();
        }

        public virtual void Restart()
        {
            this.progress = 0;

            this.restrictions.ForEach(r => r.Restart());

            GlobalState.EventService.AddEventHandler<EventType>(this.MakeProgress);
        }

        protected virtual void MakeProgress(EventType gameEvent)
        {
            // All is true on an empty list, so a goal with no restrictions counts every event.
            // Progress is not capped at Target.
            if (this.restrictions.All(r => r.Pass(gameEvent, this.Target)))
            {
                this.progress++;
            }
        }
    }
}
