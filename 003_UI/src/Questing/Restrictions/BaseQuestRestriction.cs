using System.Collections.Generic;

namespace Questing.Restrictions
{
    /// <summary>
    /// Keeps the restriction's data; a restriction passes or fails each event the goal counts.
    /// </summary>
    public abstract class BaseQuestRestriction : QuestRestriction
    {
        protected List<int> data = new List<int>();

        public virtual bool ForceComplete
        {
            get { return false; }
        }

        public virtual void Initialize(List<int> data)
        {
            this.data = data ?? new List<int>();
        }

        public virtual void Restart()
        {
        }

        public abstract bool Pass(GameEvent gameEvent, int target);

        /// <summary>
        /// The first data value, or fallback when there is none.
        /// </summary>
        protected int DataOr(int fallback)
        {
            return this.data.Count > 0 ? this.data[0] : fallback;
        }
    }
}
