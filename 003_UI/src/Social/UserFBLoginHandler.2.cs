/*
 * Gives the player a one-time coin reward for connecting Facebook. After global initialization it
 * listens for Facebook logins only if the user has not connected yet. A successful login swaps
 * that listener for one on the finished user-state change, where the reward is granted. Failed
 * logins leave the login listener in place, so a later successful attempt is still caught.
 */
using UnityEngine;
using Util;

namespace Social
{
    public class UserFBLoginHandler : MonoBehaviour
    {
        void Start()
        {
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
        }

        private void OnFacebookLogin(FBLoginEvent gameEvent)
        {
            if (gameEvent.Success)
            {
                GlobalState.EventService.RemoveEventHandler<FBLoginEvent>(OnFacebookLogin);
                GlobalState.EventService.Persistent.AddEventHandler<FinishUserStateChangeEvent>(OnFinishUserStateChange);
            }
        }

        private void OnFinishUserStateChange()
        {
            Service.UserStateService stateService = GlobalState.User;
            // The flag is set before coins are added, so a repeated state-change event that still
            // reaches this handler grants nothing.
            if (!stateService.hasConnectedFacebook)
            {
                GlobalState.EventService.RemoveEventHandler<FinishUserStateChangeEvent>(OnFinishUserStateChange);
                stateService.hasConnectedFacebook = true;
                // The same configured amount is added to coins, announced as a gift and reported
                // to analytics as "fb_coins".
                int coinsReceived = SingletonBehaviour<GlobalState>.Instance.Config.social.connectRewardCoins;
                stateService.purchasables.coins.quantity += coinsReceived;
                GlobalState.EventService.Dispatch(new ReceiveCoinsEvent(coinsReceived, ReceiveCoinsEvent.Source.Gift));
                GlobalState.EventService.Dispatch(new Analytics.Events.BonusReceivedEvent("fb_coins", SingletonBehaviour<GlobalState>.Instance.Config.social.connectRewardCoins));
                gs.GS.Api.Update();
            }
        }

        private void OnGSInitialized()
        {
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);
            if (!GlobalState.User.hasConnectedFacebook)
            {
                GlobalState.EventService.Persistent.AddEventHandler<FBLoginEvent>(OnFacebookLogin);
            }
        }

        private void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<FBLoginEvent>(OnFacebookLogin);
            GlobalState.EventService.RemoveEventHandler<FinishUserStateChangeEvent>(OnFinishUserStateChange);
        }
    }
}
