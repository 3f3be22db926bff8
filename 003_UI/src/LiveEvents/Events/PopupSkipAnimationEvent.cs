/*
 * Game event with no data, used to signal skipping a popup's animation.
 */
namespace LiveEvents.Events
{
    public class PopupSkipAnimationEvent : GameEvent {}
}
