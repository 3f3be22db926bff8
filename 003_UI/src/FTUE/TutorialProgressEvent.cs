/*
 * Describes tutorial progress as a trigger plus an optional identifier and level. The four
 * constructors cover each combination, with the longer ones chaining to the shorter.
 */
using gs;

namespace FTUE {

    public sealed class TutorialProgressEvent : GameEvent {

        public TutorialTrigger trigger;
        public string identifier;

        /// <summary>
        /// Nullable so an unset level can be told apart from level 0.
        /// </summary>
        private long? level;

        public long Level {
            get { 
                // When no level was given, this reads the user's current level at the moment Level
                // is read, not when the event was created.
                return level == null ? GlobalState.User.currentLevel : (long) level;
            }
        }

        public TutorialProgressEvent(TutorialTrigger trigger) {
            this.trigger = trigger;
        }

        public TutorialProgressEvent(TutorialTrigger trigger, long level) : this(trigger) {
            this.level = level;
        }

        public TutorialProgressEvent(TutorialTrigger trigger, string identifier) : this(trigger) {
            this.identifier = identifier;
        }

        public TutorialProgressEvent(TutorialTrigger trigger, long level, string identifier) : this(trigger, level) {
            this.identifier = identifier;
        }
    }

}
