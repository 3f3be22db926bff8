using System;
using System.Collections.Generic;
using gs;
using Service;
using Advertisements.Events;
using Rewards;

namespace Advertisements
{
    /// <summary>
    /// Advertisement provider based on IronSource.
    /// </summary>
    public sealed class IronSourceAdvertisementService : AdvertisementService, SharedService
    {
        /// <summary>
        /// The IronSource Unity interface.
        /// </summary>
        private readonly IronSource agent;

        /// <summary>
        /// Marker for the time at which the most recent ad request started
        /// loading.
        /// </summary>
        private long lastStartTime = 0;

        /// <summary>
        /// Queue for ad requests waiting to be completed.
        /// </summary>
        private readonly Queue<DisplayAdvertisementEvent> requests =
            new Queue<DisplayAdvertisementEvent>();

        /// <summary>
        /// Reward data that has been cached; non-null only in cases where the
        /// player has partially viewed an advertisement.
        /// </summary>
        private RewardData cachedReward = null;

        /// <summary>
        /// True when a rewarded callback has completed the head request before
        /// that ad's close callback arrived.
        /// </summary>
        private bool awaitingClose = false;

        /// <summary>
        /// Subscribes to IronSource callbacks on construction. Each callback handles the request at
        /// the head of the queue.
        /// </summary>
        public IronSourceAdvertisementService()
        {
            this.agent = IronSource.Agent;

            GlobalState.EventService.Persistent.AddEventHandler<DisplayAdvertisementEvent>(this.OnDisplayAdvertisement);

            IronSourceEvents.onRewardedVideoAdRewardedEvent += this.OnRewarded;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += this.OnVideoInitializeFailed;
            IronSourceEvents.onRewardedVideoAdClosedEvent += this.OnVideoClosed;
        }

        /// <summary>Provides the name of this service for analytics purposes.</summary>
        /// <returns>String name of this service.</returns>
        public string Name
        {
            get { return "IronSource"; }
        }

        /// <summary>
        /// The duration of the last advertisement viewing.
        /// </summary>
        public long LastDuration { get; private set; }

        /// <summary>
        /// Dispatches an SDKRequestEvents to cache the availability status and
        /// then says whether or this IronSource has ads available or not in
        /// general.
        /// </summary>
        /// <returns><c>true</c>, if ads are available, <c>false</c> otherwise.</returns>
        public bool CheckAvailability(string placement, Func<Boolean> placementTest)
        {
            // The placement test runs first. The SDK is queried and analytics are dispatched only
            // when that test passes.
            bool available = false;

            available = placementTest();

            if (available)
            {
                available = this.IsRewardedVideoAvailable(placement);

                var events = GlobalState.EventService;

                events.Dispatch<SDKRequestEvent>(new SDKRequestEvent(placement));
                // The SDK request and its response are always dispatched as a pair, with the
                // response as "y" or "n".
                events.Dispatch<SDKRequestResponseEvent>(new SDKRequestResponseEvent(placement, available ? "y" : "n"));
            }

            return available;
        }

        /// <summary>
        /// Dispatches an event accommodating the advertisement placement being
        /// used at least once.
        /// </summary>
        /// <param name="placement"></param> The placement being shown.
        public void ShowPlacement(string placement)
        {
            GlobalState.EventService.Dispatch<ShowPlacementEvent>(
                new ShowPlacementEvent(placement));
        }

        /// <summary>
        ///  Creates and triggers a reward from provided ad reward data.
        /// </summary>
        public void GiveReward(RewardData reward)
        {
            // A reward with zero or negative quantity grants nothing.
            if (reward.quantity > 0)
            {
                GlobalState.RewardService
                    .Create(reward.name)
                    .Apply(reward.quantity);
            }
        }

        /// <summary>
        /// Gets the specific item ID for analytics.
        /// </summary>
        /// <returns>The item ID.</returns>
        /// <param name="placement">Placement ID, usually within the game.</param>
        public string GetItemID(string placement)
        {
            // For example, placement "shop" gives "shop - IronSourceVideo".
            return string.Format("{0} - {1}Video", placement, this.Name);
        }

        /// <summary>
        /// Queue up an advertisement to be shown to the user for a reward.
        /// </summary>
        private void OnDisplayAdvertisement(DisplayAdvertisementEvent gameEvent)
        {
            // Ads are shown one at a time. Only the first queued request starts playback, and
            // later ones are started by CompleteRequest. A reward cached for an earlier, skipped ad
            // is dropped, so it is not paid for this one.
            this.cachedReward = null;
            this.requests.Enqueue(gameEvent);

            if(this.requests.Count == 1)
            {
                this.ShowNextAdvertisement();
            }
        }

        /// <summary>
        /// Attempts to show the next advertisement request on the queue.
        /// </summary>
        private void ShowNextAdvertisement()
        {
            if(this.requests.Count > 0)
            {
                // This start time is what SendGameBonusAnalytics subtracts to get LastDuration.
                this.lastStartTime = Util.DateTimeUtil.GetUnixTime();
                GlobalState.EventService.Dispatch<VideoLoadedEvent>(
                    new VideoLoadedEvent(this.requests.Peek().Placement));
                this.agent.showRewardedVideo(this.requests.Peek().Placement);
            }
        }

        /// <summary>
        /// Callback for when the IronSource SDK considers a video to be
        /// rewarded, which comes after the advertisement has been watched in
        /// full.
        /// </summary>
        private void OnRewarded(IronSourcePlacement placement)
        {
            if (this.requests.Count == 0)
            {
                if (this.cachedReward != null)
                {
                    this.GiveReward(this.cachedReward);
                    this.cachedReward = null;
                }
                return;
            }

            // Analytics are sent before the dequeue, because SendGameBonusAnalytics peeks at the
            // head request.
            this.SendGameBonusAnalytics("success");

            // A reward cached by a close since this ad was asked for takes precedence over the head
            // request's reward and is consumed once.
            RewardData reward = this.cachedReward;

            if (this.cachedReward != null)
            {
                this.cachedReward = null;
            }
            else
            {
                // Peek is safe here, as an empty queue has returned above.
                reward = this.requests.Peek().Request.Reward;
                this.awaitingClose = true;
            }
             
            this.GiveReward(reward);

            // Calls Succeed on the dequeued request and then starts the next queued ad.
            this.CompleteRequest(request => request.Succeed);
        }

        /// <summary>
        /// Callback for when the IronSource SDK fails to initialize an
        /// advertisement.
        /// </summary>
        /// <param name="error">Error object.</param>
        private void OnVideoInitializeFailed(IronSourceError error)
        {
            // Peeks at the head request, so the queue must be non-empty when a show failure
            // arrives.
            this.SendGameBonusAnalytics("fail");

            var logger = GlobalState.GetLogger("adops.video");
            var message = string.Format("status:{0}, message:{1}", error.getErrorCode(), error.getDescription());

            logger.Error(message);
            LogHelper.SendReport("adops.video", message);

            this.CompleteRequest(request => request.Fail);
        }

        /// <summary>
        /// Callback for when the IronSource SDK closes the advertisement view.
        /// </summary>
        private void OnVideoClosed()
        {
            if (this.awaitingClose)
            {
                this.awaitingClose = false;
                return;
            }

            if(this.requests.Count > 0)
            {
                // The reward is cached in case a rewarded callback arrives after the close has
                // already dequeued this request.
                this.cachedReward = this.requests.Peek().Request.Reward;
                this.SendGameBonusAnalytics("fail");
                this.CompleteRequest(request => request.Fail);
            }
        }

        /// <summary>
        /// Common behavior at the end of an ad request.
        /// </summary>
        /// <param name="action">Action (success or failure).</param>
        private void CompleteRequest(Func<AdvertisementRequest, Action> action)
        {
            // Dequeues before invoking, so a callback that queues a new ad sees the correct count.
            // Throws if the queue is empty.
            action(this.requests.Dequeue().Request)();

            this.ShowNextAdvertisement();
        }

        /// <summary>
        /// Sends an analytics event for the ad that was shown.
        /// </summary>
        private void SendGameBonusAnalytics(string completion)
        {
            var request = this.requests.Peek();
            // Duration in Unix time units since ShowNextAdvertisement. Example: a start at 1000
            // and a finish at 1030 give 30.
            this.LastDuration = Util.DateTimeUtil.GetUnixTime() - this.lastStartTime;

            GlobalState.EventService.Dispatch<VideoCompleteEvent>(
                new VideoCompleteEvent(request.Placement, request.Request.Reward, completion));
        }

        /// <summary>
        /// Checks if the rewarded video ads are available to show for a given
        /// placement ID.
        /// </summary>
        /// <returns>True if one is available, false otherwise</returns>
        /// <param name="placement">Placement ID, usually within the game.</param>
        private bool IsRewardedVideoAvailable(string placement)
        {
            // Available means a video is loaded and this placement is not capped.
            return this.agent.isRewardedVideoAvailable()
                && !this.agent.isRewardedVideoPlacementCapped(placement);
        }
    }
}
