/*
 * Holds one LevelRecord per level inside the "levels" section, built on first access and cached;
 * each record's changes reach this handler's listeners.
 */
using System.Collections.Generic;

namespace State
{
    /// <summary>
    /// One record per level number, saved under the number.
    /// </summary>
    public sealed class Levels : StateHandler
    {
        private const string LEVELS = "levels";

        private readonly Dictionary<string, LevelRecord> records = new Dictionary<string, LevelRecord>();

        public override string Key
        {
            get { return LEVELS; }
        }

        public LevelRecord this[int levelNumber]
        {
            get
            {
                LevelRecord record;
                string number = levelNumber.ToString();
                if (!records.TryGetValue(number, out record))
                {
                    // Level 12 becomes key "12", so that record's fields live in state["12"],
                    // which is made if missing.
                    record = BuildStateHandlerWithKeyAndCallback<LevelRecord>(number, state, NotifyListenersCallback);
                    records[number] = record;
                }
                return record;
            }
        }

        /// <summary>
        /// Forgets every level result.
        /// </summary>
        public void Reset()
        {
            state.Clear();
            // The cached records still point at the dictionaries just cleared, so they are dropped
            // and rebuilt on the next access.
            records.Clear();
            NotifyListenersCallback(this);
        }
    }
}
