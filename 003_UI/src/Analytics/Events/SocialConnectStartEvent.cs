/*
 * SocialEventDispatcher dispatches this when a Facebook login begins, passing the stored social
 * ref.
 */
namespace Analytics.Events
{
    public class SocialConnectStartEvent : SocialEvent
    {
        public SocialConnectStartEvent(string socialRef) : base(socialRef) {}
    }
}
