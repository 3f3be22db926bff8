/*
 * Game event carrying a single read-only name, fixed at construction.
 */
namespace UD
{
    public class BoosterEquippedEvent : GameEvent
    {
        public readonly string name;

        public BoosterEquippedEvent(string boosterName)
        {
            name = boosterName;
        }
    }
}
