/*
 * Pooled event with no fields that marks the start of aiming; Dispatch sends a pooled instance
 * with nothing to fill.
 */
namespace Aiming
{
    public sealed class StartAimingEvent : PooledEvent<StartAimingEvent>
    {
        public static void Dispatch()
        {
            DispatchPooled();
        }
    }
}
