/*
 * Game events for the side-content map: progress lost, return to the main map, and set progress.
 * SetMapProgressEvent clamps negative progress to 0, so -5 becomes 0. Its two-argument constructor
 * also sets complete and marks the event as an initializer, while the one-argument form leaves
 * both false.
 */
using System;

namespace SideContent
{
    public class MapProgressLostEvent : GameEvent
    {
        public MapProgressLostEvent() { }
    }
    
    public class ReturnToMainMapEvent : GameEvent
    {
        public ReturnToMainMapEvent() { }
    }

    public class SetMapProgressEvent : GameEvent
    {
        public readonly int progress;
        public readonly bool complete;
        public readonly bool initializer;

        public SetMapProgressEvent(int progress)
        {
            this.progress = Math.Max(progress, 0);
        }

        public SetMapProgressEvent(int progress, bool complete) : this(progress)
        {
            this.complete = complete;
            initializer = true;
        }
    }
}
