/*
 * Back-button game event; quitLevel is the flag the dispatcher passes, false by default.
 */
namespace Android
{
    public class AndroidBackButtonEvent : GameEvent
    {
        public readonly bool quitLevel;

        public AndroidBackButtonEvent(bool quitLevel = false)
        {
            this.quitLevel = quitLevel;
        }
    }
}
