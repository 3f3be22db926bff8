/*
 * SocialEventDispatcher stores this event's socialRef and reuses it for later connect events.
 */
namespace Analytics.Events
{
    public class SocialClickEvent : SocialEvent
    {
        public SocialClickEvent(string socialRef) : base(socialRef) {}
    }
}
