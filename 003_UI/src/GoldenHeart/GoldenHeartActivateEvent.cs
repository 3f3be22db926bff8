/*
 * Unpooled event carrying a read-only IsActive flag that only its constructor sets.
 */
namespace GoldenHeart
{
    public sealed class GoldenHeartActivateEvent : GameEvent
    {
        public GoldenHeartActivateEvent(bool isActive)
        {
            IsActive = isActive;
        }
        public bool IsActive { get; private set; }
    }
}
