/*
 * Turns Facebook login events into analytics social events and remembers which social ref started
 * the login. A click stores its ref. A login begin dispatches SocialConnectStartEvent with that
 * ref, or with auto_connect for automatic logins. A completed login fetches user data, then
 * dispatches SocialConnectEvent.
 */
using gs;
using Social;
using UnityEngine;

namespace Analytics.Events
{
    public class SocialEventDispatcher : MonoBehaviour
    {
        private const string AUTO_CONNECT = "auto_connect";
        /// <summary>
        /// Shared by all three handlers; if no click came before a manual login, it is still null
        /// or holds an earlier click's ref.
        /// </summary>
        private string loginSocialRef;

        private void Start()
        {
            var eventService = GlobalState.EventService;

            eventService.Persistent.AddEventHandler<SocialClickEvent>(OnSocialClick);

            eventService.Persistent.AddEventHandler<FBLoginBeginEvent>(OnFBLoginBegin);

            eventService.Persistent.AddEventHandler<FBLoginEvent>(OnFBLogin);
        }

        private void OnSocialClick(SocialClickEvent gameEvent) { loginSocialRef = gameEvent.socialRef; }

        private void OnFBLoginBegin(FBLoginBeginEvent gameEvent)
        {
            if (gameEvent.isAutoLogin) { loginSocialRef = AUTO_CONNECT; }

            GlobalState.EventService.Dispatch(new SocialConnectStartEvent(loginSocialRef));
        }

        private void OnFBLogin(FBLoginEvent gameEvent)
        {
            // Fetch data
            GlobalState.Instance.Services.Get<Service.FBService>().GetUserData(GlobalState.Instance.Config.social.userAnalyticsData, result =>
            {
                // Reads loginSocialRef when the callback runs, so a change made between the login
                // and the callback is what gets reported.
                GlobalState.EventService.Dispatch(new SocialConnectEvent(result, loginSocialRef));
            });
        }
    }
}
