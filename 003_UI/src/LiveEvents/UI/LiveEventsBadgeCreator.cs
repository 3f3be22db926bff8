/*
 * Puts the live events badge into the container at most once, as first child, when the normal game
 * section has a qualifying live event, a PVP service or a running daily challenge. In any other
 * section only the exit badge is added. The created flag keeps the several paths (Start, new PVP
 * events, group assignment events) from adding a second badge.
 */
using System.Linq;
using UnityEngine;
using Util;

namespace LiveEvents.UI
{
		public class LiveEventsBadgeCreator : MonoBehaviour
		{
				[SerializeField] private Transform container;
				[SerializeField] private GameObject liveEventBadge;
				[SerializeField] private GameObject exitBadge;
				private bool created;

				private void CreateBadge()
				{
						var service = GlobalState.LiveEventService;

						if (service.CanShowEvents())
						{
								// Get number of events that are showing event entry in main menu
								var count = service.Events.Select(x => x.Value).Where(evt => evt.TimeRemaining > 0)
										.Where(evt => evt.Definition.endOnComplete == false || evt.Complete == false)
										.Where(evt => evt.Definition.showEventEntry == true).Count();
							
								// Doesn't count win level up reward events
								if (service.CurrentLevelUpChallenge == null)
								{
										// Subtracts one per Win event that the filter above counted,
										// so only the other counted events remain.
										foreach(var pair in service.Events)
										{
												// Example: 3 events pass the filter and 1 of them is
												// of type Win, so count becomes 2.
												if (pair.Value.Definition.type == Questing.QuestType.Win && pair.Value.TimeRemaining > 0
														&& (pair.Value.Definition.endOnComplete == false || pair.Value.Complete == false)
														&& pair.Value.Definition.showEventEntry == true)
												{
														count--;
												}
										}
								}

								if (!this.created && count > 0)
								{
										InstantiateBadge();
										created = true;
								}
						}
				}

				private void CreateExit()
				{
						GameObject.Instantiate(this.exitBadge, this.container, false);
				}

				private void InstantiateBadge()
				{
						var badge = GameObject.Instantiate(this.liveEventBadge, this.container, false);
						// The badge is placed first among the container's children.
						badge.transform.SetAsFirstSibling();
				}

				private void Start()
				{
					// Outside the normal section only the exit badge is added and no handlers are
					// subscribed.
					if (SingletonBehaviour<GlobalState>.Instance.CurrentGameSection != GameSection.Normal)
					{
						this.CreateExit();
						return;
					}

					// A new PVP event reruns the live event check.
					GlobalState.EventService.AddEventHandler<PVP.NewPVPEventAddedEvent>(this.CreateBadge);

					this.CreateBadge();

					// Returning here skips subscribing to the group assignment events.
					if (!this.created && GlobalState.PVPService.Enabled)
					{
							this.InstantiateBadge();
							return;
					}

					GlobalState.EventService.AddEventHandler<PVP.GroupAssignedEvent>(this.OnGroupAssigned);

					// A daily challenge counts only when the service is enabled and a current
					// event ID is set.
					if (!this.created && GlobalState.DailyChallengeService.Enabled && !string.IsNullOrEmpty(GlobalState.User.dailyChallengeAuxHandler.currentEventID))
					{
							this.InstantiateBadge();
							return;
					}

					GlobalState.EventService.AddEventHandler<global::DailyChallenge.DailyChallengeGroupAssignedEvent>(this.OnDCGroupAssigned);
			}

				private void OnGroupAssigned()
				{
						// One-shot handler: it unsubscribes itself on its first call.
						GlobalState.EventService.RemoveEventHandler <PVP.GroupAssignedEvent>(this.OnGroupAssigned);
					
						if (!this.created && SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.Normal)
						{
								this.InstantiateBadge();
						}

						// Set even when no badge was made in this call, so later paths add none.
						this.created = true;
				}

				private void OnDCGroupAssigned()
				{
						GlobalState.EventService.RemoveEventHandler <global::DailyChallenge.DailyChallengeGroupAssignedEvent>(this.OnDCGroupAssigned);

						if (!this.created && SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.Normal)
						{
								this.InstantiateBadge();
						}

						this.created = true;
				}

				/// <summary>
				/// Removing handlers that were never added (the early-return paths in Start) is
				/// part of the same cleanup.
				/// </summary>
				private void OnDestroy()
				{
						GlobalState.EventService.RemoveEventHandler<PVP.GroupAssignedEvent>(this.OnGroupAssigned);
					GlobalState.EventService.RemoveEventHandler<global::DailyChallenge.DailyChallengeGroupAssignedEvent>(this.OnDCGroupAssigned);
						GlobalState.EventService.RemoveEventHandler<PVP.NewPVPEventAddedEvent>(this.CreateBadge);
			}
		}
}
