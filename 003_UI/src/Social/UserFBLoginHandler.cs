/*
 * Grants a one-time coin reward the first time the user connects Facebook. After global state
 * initializes, it listens for Facebook logins only if the user has not connected yet. A successful
 * login swaps that handler for one on the next user state change. That handler marks the user as
 * connected, adds the configured coins, dispatches coin-received and bonus events and calls the
 * API update. OnDestroy unsubscribes both handlers.
 */
using UnityEngine;
using State;
using UI.Popup;
using UI.Scaling;
using Util;
using Analytics.Events;

namespace Social {
	public class UserFBLoginHandler : MonoBehaviour {
		void Start() {
			GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
		}

        void OnFacebookLogin(FBLoginEvent gameEvent) {
            if (gameEvent.Success) {
                var events = GlobalState.EventService;
                events.RemoveEventHandler<FBLoginEvent>(OnFacebookLogin);
                events.Persistent.AddEventHandler<FinishUserStateChangeEvent>(OnFinishUserStateChange);
            }
        }

        void OnFinishUserStateChange() {
            var user = GlobalState.User;
            // The connected flag keeps a repeated state change event from granting the reward a
            // second time.
            if (user.hasConnectedFacebook == false) {
                GlobalState.EventService.RemoveEventHandler<FinishUserStateChangeEvent>(OnFinishUserStateChange);
                user.hasConnectedFacebook = true;
                int connectRewardCoins = SingletonBehaviour<GlobalState>.Instance.Config.social.connectRewardCoins;
                user.purchasables.coins.quantity += connectRewardCoins;
                GlobalState.EventService.Dispatch(new ReceiveCoinsEvent(connectRewardCoins, ReceiveCoinsEvent.Source.Gift));
                GlobalState.EventService.Dispatch(new BonusReceivedEvent("fb_coins", SingletonBehaviour<GlobalState>.Instance.Config.social.connectRewardCoins, null, null));
                gs.GS.Api.Update();
            }
        }

        private void OnGSInitialized() {
			GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);

			if(GlobalState.User.hasConnectedFacebook == false) {
				GlobalState.EventService.Persistent.AddEventHandler<FBLoginEvent>(OnFacebookLogin);
			}
		}

		void OnDestroy() {
			GlobalState.EventService.RemoveEventHandler<FBLoginEvent>(OnFacebookLogin);
			GlobalState.EventService.RemoveEventHandler<FinishUserStateChangeEvent>(OnFinishUserStateChange);
		}
	}
}
