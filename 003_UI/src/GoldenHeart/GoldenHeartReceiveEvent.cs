/*
 * Unpooled event with no payload, so handlers react to its type alone.
 */
namespace GoldenHeart
{
    public sealed class GoldenHeartReceiveEvent : GameEvent
    {
    }
}
