/*
 * Sends Adjust events for purchases, first install, first successful Facebook login and two
 * configured level milestones. Start subscribes the purchase handler at once and defers the rest
 * until GSInitializedEvent. RegisterEvents then reads user state and subscribes only the milestone
 * handlers the user has not already passed. Each milestone handler unsubscribes itself once its
 * event is sent, so each token is tracked at most once per subscription.
 */
using UnityEngine;
using com.adjust.sdk;
using gs.judi;
using Util;

namespace AdjustPlugin
{
	public class AdjustDispatcher : MonoBehaviour
	{

		private void Start()
		{
			GlobalState.EventService.Persistent.AddEventHandler<Store.PurchaseSuccessEvent>(TrackPurchase);
			GlobalState.EventService.AddEventHandler<GSInitializedEvent>(RegisterEvents);
		}

		private void RegisterEvents()
		{
			Service.EventService eventService = GlobalState.EventService;
			Service.UserStateService user = GlobalState.User;

			if (!user.hasInstalled)
			{
				eventService.AddEventHandler<Analytics.Events.AppInitEndEvent>(TrackInstall);
			}

			if (!user.hasConnectedFacebook)
			{
				eventService.Persistent.AddEventHandler<Social.FBLoginEvent>(TrackFBLogin);
			}

			// The level handler is subscribed only while maxLevel is at most singup2Level; with
			// singup2Level 10 and maxLevel 12, no progress events are subscribed.
			if (user.maxLevel <= SingletonBehaviour<GlobalState>.Instance.Config.adjust.singup2Level)
			{
				eventService.Persistent.AddEventHandler<LevelCompleteEvent>(TrackProgress);
			}
		}

		private void TrackInstall()
		{
			GlobalState.EventService.RemoveEventHandler<Analytics.Events.AppInitEndEvent>(TrackInstall);
			TrackEvent("_Install");
		}

		private void TrackPurchase(Store.PurchaseSuccessEvent gameEvent)
		{
			AdjustEvent purchaseEvent = new AdjustEvent("ADJUST_PURCHASE_EVENT_TOKEN");
			purchaseEvent.setTransactionId(gameEvent.transactionID);
			Adjust.trackEvent(purchaseEvent);
		}

		private void TrackFBLogin(Social.FBLoginEvent gameEvent)
		{
			if (gameEvent.Success)
			{
				GlobalState.EventService.RemoveEventHandler<Social.FBLoginEvent>(TrackFBLogin);
				TrackEvent("ADJUST_FACEBOOK_EVENT_TOKEN");
			}
		}

		private void TrackProgress(LevelCompleteEvent gameEvent)
		{
			GameConfig.AdjustConfig Config = SingletonBehaviour<GlobalState>.Instance.Config.adjust;

			// Only a level equal to the current maxLevel counts, so replaying an older level sends
			// nothing: maxLevel 7 with level 5 completed gives 7 != 5.
			if (GlobalState.User.maxLevel == gameEvent.number)
			{
				if (gameEvent.number == Config.signupLevel)
				{
					TrackEvent("ADJUST_SIGNUP_EVENT_TOKEN");
				}
				else if (gameEvent.number == Config.singup2Level)
				{
					TrackEvent("ADJUST_SIGNUP2_EVENT_TOKEN");

					GlobalState.EventService.RemoveEventHandler<LevelCompleteEvent>(TrackProgress);
				}
			}
		}

		private void TrackEvent(string token)
		{
			AdjustEvent adjustEvent = new AdjustEvent(token);
			Adjust.trackEvent(adjustEvent);
		}
	}
}
