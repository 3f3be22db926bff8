/*
 * Shows Unity Ads placements and turns their results into rewards and events. ShowAds stores the
 * request and placement and shows the ad if the placement is ready; otherwise it fails the request
 * at once. HandleShowResult then grants the request's reward and calls its success callback on
 * Finished, or reports failure on Failed or Skipped. On tablets, rotation is locked to portrait
 * before the ad and re-enabled 0.3 seconds after the result.
 */
using UnityEngine;
using System;
using Advertisements.Events;
using Util;
using Advertisements;
using Rewards;

namespace UnityAds{
	public class UnityAdsController : Service.UnityAdsService, Service.SharedService{
		private AdvertisementRequest request;
		private string requestPlacementId;

		private bool adsVideoLaunched = false;
		public bool AdsVideoLaunched {
			get {
				return adsVideoLaunched;
			}
		}

		public void ShowAds(String placement, AdvertisementRequest requests){
			//If placement is ready
			if(UnityEngine.Advertisements.Advertisement.IsReady(placement)) {                
				// Kept in fields because HandleShowResult, OnRewarded and the analytics event read
				// them when the ad ends; a second call before then replaces them.
				request = requests;
				requestPlacementId = placement;

				UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
				options.resultCallback = HandleShowResult;
				
				adsVideoLaunched = true;

				// On tablets the screen is forced to portrait, rotation is locked and a portrait
				// rotation event is sent, and the show call runs 0.3 seconds later.
				if (DeviceOrientation.DeviceRotationListener.runningOnTablet) {
					DeviceOrientation.DeviceRotationListener deviceRotationListener = GlobalState.Instance.GetComponent<DeviceOrientation.DeviceRotationListener> ();
					deviceRotationListener.screenOrientation = ScreenOrientation.Portrait;
					deviceRotationListener.SetRotationActive(false);
					GlobalState.EventService.Dispatch (new DeviceOrientation.DeviceRotationEvent (ScreenOrientation.Portrait));

					FrameUtil.AfterDelay(0.3f, () => {
						UnityEngine.Advertisements.Advertisement.Show(requestPlacementId, options);
					});
					
				} else {
					UnityEngine.Advertisements.Advertisement.Show (requestPlacementId, options);
				}
				
				// Dispatched right after the show is requested, so on tablets it fires before the
				// delayed show call runs.
				GlobalState.EventService.Dispatch(new VideoLoadedEvent(requestPlacementId));
			}
			else {
				requests.OnFailure.Invoke();
				
				if(GlobalState.Instance.Config.debugOption.traceDebugLogs){
					Debug.Log("[SPOP-UADS] - Failed because " + placement + " placement isn't ready.");
				}
			}
		}

		private void HandleShowResult (UnityEngine.Advertisements.ShowResult result) {
			Debug.Log("Advertisement result: " + result.ToString());

			if (DeviceOrientation.DeviceRotationListener.runningOnTablet) {
				FrameUtil.AfterDelay(0.3f, () => {
					DeviceOrientation.DeviceRotationListener deviceRotationListener = GlobalState.Instance.GetComponent<DeviceOrientation.DeviceRotationListener> ();
					deviceRotationListener.SetRotationActive(true);
				});
			}

			if (result == UnityEngine.Advertisements.ShowResult.Finished) {
				OnRewarded();
				
				if(request != null){
					request.OnSuccess();
				}
			}
			else if (result == UnityEngine.Advertisements.ShowResult.Failed || result == UnityEngine.Advertisements.ShowResult.Skipped) {
				GlobalState.EventService.Dispatch (new DeviceOrientation.DeviceRotationEvent (ScreenOrientation.Portrait));

				OnVideoInitializeFailed();
			
				if(request != null){
					request.OnFailure.Invoke();
				}
			}

			// Reset for every result, including one that matches neither branch.
			adsVideoLaunched = false;
		}

		public void ShowPlacement (string placement)
		{
			GlobalState.EventService.Dispatch(new ShowPlacementEvent (placement));
		}

		public void GiveReward (RewardData reward)
		{
			// A zero or negative quantity grants nothing.
			if (reward.quantity > 0){
				GlobalState.RewardService.Create(reward.name).Apply(reward.quantity);
			}
		}

		private void OnRewarded (){
			SendGameBonusAnalytics ("success");
			GiveReward (request.Reward);
		}

		private void OnVideoInitializeFailed (){
			SendGameBonusAnalytics ("fail");
		}

		private void SendGameBonusAnalytics (string completion){
			GlobalState.EventService.Dispatch (new VideoCompleteEvent (requestPlacementId, request.Reward, completion));
		}
	}
}
