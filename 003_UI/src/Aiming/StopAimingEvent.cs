/*
 * Pooled event with no fields that marks the end of aiming; Dispatch sends a pooled instance with
 * nothing to fill.
 */
namespace Aiming
{
    public sealed class StopAimingEvent : PooledEvent<StopAimingEvent>
    {
        public static void Dispatch()
        {
            DispatchPooled();
        }
    }
}
