/*
 * Facebook reconnect popup whose Login starts a login without a callback. The outcome arrives as
 * an FBLoginEvent, which queues a success or disconnected message popup and closes this one.
 */
using Social;

namespace UI.Popup
{
    using Social;

    public class FBReconnectPopup : FBConnectPopup
    {
        private const string CONNECTED_TITLE = "popup_fbconnectsuccess_title";
        private const string CONNECTED_BODY = "popup_fbconnectsuccess";

        private const string DISCONNECTED_TITLE = "popup_fbdisconnected_title";
        private const string DISCONNECTED_BODY = "popup_fbdisconnected";

        public override void Setup(PopupConfig config)
        {
            base.Setup(config);

            var eventService = GlobalState.EventService;
            // Registered on the persistent handler set of the event service.
            eventService.Persistent.AddEventHandler<FBLoginEvent>(OnLogin);
        }

        public override void Login()
        {
            // Removes the first queued FBReconnect config and stops at once, before the queue
            // would be enumerated again.
            foreach (PopupConfig config in GlobalState.PopupService.Queue)
            {
                if (config.Type == PopupType.FBReconnect)
                {
                    GlobalState.PopupService.Queue.Remove(config);
                    break;
                }
            }
            GlobalState.Instance.Services.Get<Service.FBService>().LoginWithReadPermissions(null);
        }

        public void LogOut()
        {
            // Queues the disconnected message and closes; no Facebook service call is made here.
            GlobalState.PopupService.Enqueue(new MessagePopupConfig(DISCONNECTED_TITLE, DISCONNECTED_BODY));
            Close();
        }

        protected override void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<FBLoginEvent>(OnLogin);
            base.OnDestroy();
        }

        private void OnLogin(FBLoginEvent evt)
        {
            // A failed login is reported as disconnected and a successful one as connected; either
            // way the popup closes.
            if (!evt.Success)
            {
                GlobalState.PopupService.Enqueue(new MessagePopupConfig(DISCONNECTED_TITLE, DISCONNECTED_BODY));
            }
            else
            {
                GlobalState.PopupService.Enqueue(new MessagePopupConfig(CONNECTED_TITLE, CONNECTED_BODY));
            }

            Close();
        }
    }
}
