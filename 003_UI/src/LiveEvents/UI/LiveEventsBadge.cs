/*
 * Shows an exclamation pip when a live event, PVP, daily challenge or VIP source has something
 * new, and destroys the badge once nothing is left to show. Opening the popup hides the pip and
 * marks all sources as seen. Each finish event has its own handler, and each handler checks the
 * sources other than the one that just finished. The handlers are subscribed in Start and removed
 * in OnDestroy.
 */
using System.Linq;
using UI.Popup;
using UnityEngine;

namespace LiveEvents.UI
{
		public class LiveEventsBadge : MonoBehaviour
		{
				[SerializeField] private GameObject pipExclamation;
				
				/// <summary>
				/// An event counts as new while it has time left, isn't finished with endOnComplete
				/// set, and hasn't been shown yet.
				/// </summary>
				private System.Collections.Generic.List<LiveEvent> NewEvents
				{
						get
						{
								return
										GlobalState.LiveEventService.Events
												.Select(x => x.Value)
												.Where(evt => evt.TimeRemaining > 0)
												.Where(evt => !evt.Definition.endOnComplete || !evt.Complete)
												.Where(evt => evt.IsFirstShow)
												.ToList();
						}
				}

				private void Start()
				{
						GlobalState.EventService.AddEventHandler<VIP.VIPClaimedFinalRewardEvent>(this.RemoveBadge);
						GlobalState.EventService.AddEventHandler<LiveEvents.Events.LiveEventCompleteEvent>(this.RemoveBadgeByLiveEvent);
						GlobalState.EventService.AddEventHandler<PVP.ClaimedFinalRewardEvent>(this.RemoveBadgeByPVP);
						GlobalState.EventService.AddEventHandler<global::DailyChallenge.DailyChallengeRewardsClaimedEvent>(this.RemoveBadgeByDC);
					
						// Checked once at start; later finish events can destroy the badge but
						// never show the pip again.
						pipExclamation.SetActive(this.CheckNewEvents());
				}

				private bool CheckNewEvents()
				{
						// Short-circuits, so later sources aren't queried once one reports
						// something new.
						return CheckNewLiveEvents() || CheckNewPVPEvents() || CheckNewDailyChallengeEvents() || CheckNewVIPEvents();
				}

				private bool CheckNewPVPEvents()
				{
						return GlobalState.PVPService.Enabled && GlobalState.User.newPVPEvent;
				}

				private bool CheckNewDailyChallengeEvents()
				{
					return GlobalState.DailyChallengeService.Enabled && GlobalState.User.newDailyChallengeEvent;
				}

				private bool CheckNewVIPEvents()
				{
					return GlobalState.VIPService.Enabled && GlobalState.User.newVIPEvent;
				}

				private bool CheckNewLiveEvents()
				{
						return NewEvents.Count > 0;
				}

				private void MarkEventsViewed()
				{
						foreach(LiveEvent newEvent in GlobalState.LiveEventService.Events.Values)
						{
								// Same filter as NewEvents without the IsFirstShow test, so ended
								// or finished events keep their first-show flag.
								if (newEvent.TimeRemaining <=  0L || (newEvent.Definition.endOnComplete && newEvent.Complete))
								{
									continue;
								}
								newEvent.IsFirstShow = false;
						}

						GlobalState.User.newPVPEvent = false;
						GlobalState.User.newDailyChallengeEvent = false;
						GlobalState.User.newVIPEvent = false;
				}

				public void ShowEventsPopup()
				{
						// The pip is hidden and all flags cleared before the menu is queued.
						pipExclamation.SetActive(false);

						MarkEventsViewed();

						PopupHelper.Enqueue(PopupType.LiveEventMenu);
				}

				public void ReturnToMainMap()
				{
						SideContent.OpenSideContentMap.ReturnToMainMap();
				}

				private void RemoveBadge()
				{
						var service = GlobalState.LiveEventService;
						// A daily challenge counts as showing when the service is enabled and a
						// current event ID is set.
						var showingDC = GlobalState.DailyChallengeService.Enabled && !string.IsNullOrEmpty(GlobalState.User.dailyChallengeAuxHandler.currentEventID);

						// The count below runs when events can be shown or no daily challenge is
						// showing.
						if (service.CanShowEvents() || showingDC == false)
						{
								var count = service.Events.Select(x => x.Value).Where(evt => evt.TimeRemaining > 0)
										.Where(evt => evt.Definition.endOnComplete == false || evt.Complete == false)
										.Where(evt => evt.Definition.showEventEntry == true).Count();
							
								// Destroyed only when no live event entry remains, no PVP event
								// exists and no daily challenge is showing.
								if (count == 0 && GlobalState.PVPService.Event == null && showingDC == false)
								{
										Destroy(gameObject);
								}
						}
				}

				/// <summary>
				/// Reached when a PVP final reward is claimed, so the PVP event itself isn't
				/// checked.
				/// </summary>
				private void RemoveBadgeByPVP()
				{
						var showingDC = GlobalState.DailyChallengeService.Enabled && !string.IsNullOrEmpty(GlobalState.User.dailyChallengeAuxHandler.currentEventID);

						if (GetCountLiveEvents() == 0 && showingDC == false && GlobalState.VIPService.Enabled == false)
						{
								Destroy(gameObject);
						}
				}

				private void RemoveBadgeByLiveEvent()
				{
						var showingDC = GlobalState.DailyChallengeService.Enabled && !string.IsNullOrEmpty(GlobalState.User.dailyChallengeAuxHandler.currentEventID);

						if (GetCountLiveEvents() == 0 && GlobalState.PVPService.Event == null && showingDC == false && GlobalState.VIPService.Enabled == false)
						{
								Destroy(gameObject);
						}
				}

				/// <summary>
				/// Reached when daily challenge rewards are claimed, so the daily challenge isn't
				/// checked.
				/// </summary>
				private void RemoveBadgeByDC()
				{
						if (GetCountLiveEvents() == 0 && GlobalState.PVPService.Event == null && GlobalState.VIPService.Enabled == false)
						{
								Destroy(gameObject);
						}
				}

				/// <summary>
				/// Counts events with time left, not finished with endOnComplete set, and with
				/// showEventEntry enabled.
				/// </summary>
				private int GetCountLiveEvents()
				{
						var service = GlobalState.LiveEventService;
						var count = service.Events.Select(x => x.Value).Where(evt => evt.TimeRemaining > 0)
												.Where(evt => evt.Definition.endOnComplete == false || evt.Complete == false)
												.Where(evt => evt.Definition.showEventEntry == true).Count();
						return count;
				}

				private void OnDestroy()
				{
						GlobalState.EventService.RemoveEventHandler<VIP.VIPClaimedFinalRewardEvent>(this.RemoveBadge);
						GlobalState.EventService.RemoveEventHandler<LiveEvents.Events.LiveEventCompleteEvent>(this.RemoveBadgeByLiveEvent);
						GlobalState.EventService.RemoveEventHandler<PVP.ClaimedFinalRewardEvent>(this.RemoveBadgeByPVP);
						GlobalState.EventService.RemoveEventHandler<global::DailyChallenge.DailyChallengeRewardsClaimedEvent>(this.RemoveBadgeByDC);
				}
		}
}
