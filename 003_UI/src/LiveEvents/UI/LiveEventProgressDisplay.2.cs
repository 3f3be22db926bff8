/*
 * Shows a live event's reward thresholds and progress, then collects any ready thresholds while
 * input is blocked. The parameterless Setup picks the event itself (the side content event in the
 * side content section, the end-of-level event otherwise) or destroys the object when events can't
 * be shown. Setup(LiveEvent) builds one threshold object per event threshold, lets subclasses
 * position them and draw progress, and after 0.25 s calls ShowProgress, which collects. A counter
 * keeps this object in GlobalState.Blockade while delayed reward popups are pending. Start runs
 * the automatic setup at end of frame only if no caller has already passed an event.
 */
using Registry;
using System.Collections.Generic;
using System.Linq;
using UI.Popup;
using UnityEngine;
using Util;

namespace LiveEvents.UI
{
		public class LiveEventProgressDisplay : MonoBehaviour, Blockade
		{
				[SerializeField] private GameObject thresholdPrefab;
				[SerializeField] private RectTransform thresholdContainer;
				[SerializeField] private float collectDelay;
				protected LiveEvent currentEvent;

				/// <summary>
				/// The same list is handed to every reward popup as both its close and affirmative
				/// actions.
				/// </summary>
				protected List<System.Action> collectActions = new List<System.Action>();
				/// <summary>
				/// Filled in threshold order, so index i here matches threshold index i in Collect.
				/// </summary>
				protected List<GameObject> thresholdObjects = new List<GameObject>();
				/// <summary>
				/// Set by Setup(LiveEvent) so that Start's end-of-frame fallback doesn't set up a
				/// second time.
				/// </summary>
				private bool setupFinished;
				/// <summary>
				/// True only after the parameterless Setup; Collect then claims everything through
				/// the service and shows no per-threshold popups.
				/// </summary>
				private bool isAutoSetup;
				private int blockadeCount;
				[SerializeField] private string multipleRewardIcon = "trophy";

				public BlockadeType BlockadeType
				{
					// While registered, both normal input and popup input are blocked.
					get { return BlockadeType.Input | BlockadeType.PopupInput; }
				}

				public void Setup()
				{
					// Set before Setup(LiveEvent) runs, because the Collect it schedules reads
					// this flag.
					isAutoSetup = true;
						var service = GlobalState.LiveEventService;
						
						if (service.CanShowEvents())
						{
							if (SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.SideContent)
							{
								Setup(service.GetEventByType(Questing.QuestType.SideContent));
							}
							else
							{
								Setup(service.GetEndOfLevelEvent());
							}
					}
						else
						{
								Destroy(gameObject);
						}
				}

				public virtual void Setup(LiveEvent currentEvent)
				{
						this.currentEvent = currentEvent;
						this.SetupThresholds();
						this.SetupProgress();
						this.setupFinished = true;
						// The 0.25 s delay runs ShowProgress after the thresholds and progress are
						// built.
						FrameUtil.AfterDelay(0.25f, ShowProgress);
				}

				protected virtual void ShowProgress()
				{
						// This increment is balanced by the decrement at the end of Collect, so
						// the blockade outlives Collect only if popup callbacks are still pending.
						IncrementBlockadeCount();
						Collect(true);
				}

				protected virtual void RepositionThreshold(GameObject anchor, LiveEvents.Model.ThresholdData threshold)
				{

				}

				protected virtual void SetupProgress()
				{

				}

				private void SetupThresholds()
				{
						// Without a prefab no thresholds are built and thresholdObjects stays
						// empty, which Collect checks before indexing it.
						if (this.thresholdPrefab != null)
						{
							int i = 0;

							for (int j = this.currentEvent.Thresholds.Count; i < j; i++)
							{
								var thresholdData = this.currentEvent.Thresholds[i];

								GameObject newThreshold = GameObject.Instantiate(this.thresholdPrefab, Vector3.zero, Quaternion.identity, this.thresholdContainer);
								LiveEventThreshold threshold = newThreshold.GetComponent<LiveEventThreshold>();
								threshold.SetMultipleRewardIcon(multipleRewardIcon);
								// Thresholds already collected are passed as complete, so they
								// show their collected state at once.
								threshold.Setup(this.currentEvent.GetRewards(i).ToList(), thresholdData.amount, this.currentEvent.IsThresholdCollected(i));
		
		
								this.thresholdObjects.Add(newThreshold);

								this.RepositionThreshold(newThreshold, thresholdData);
							}
						}
				}

				protected void Collect(bool hideRewardPopup = false)
				{
					//collect the rewards
					if (isAutoSetup)
					{
						// In automatic mode, after collectDelay the blockade is removed directly,
						// whatever the counter says, and every reward is claimed through the
						// service.
						FrameUtil.AfterDelay(collectDelay, () => {
							GlobalState.Blockade.Remove(this);
							GlobalState.LiveEventService.ClaimAllRewards();
						});
					}

						for (int i = 0, j = this.currentEvent.Thresholds.Count; i < j; i++)
						{
								if (this.currentEvent.CanCollectThreshold(i) && this.thresholdObjects.Count > 0)
								{
										LiveEventThreshold threshold = this.thresholdObjects[i].GetComponent<LiveEventThreshold>();
										// The for-loop variable is a single variable shared by all
										// iterations, so the delayed lambda needs its own copy;
										// with 3 thresholds, capturing i would read 3 in every
										// callback.
										var tempIndex = i;
										threshold.Collect();

										//only show the reward popup if it's not an auto collection
										if (!hideRewardPopup && !isAutoSetup)
										{
											// One increment per queued popup, balanced by the
											// decrement inside its delayed callback.
											IncrementBlockadeCount();
											var rewards = this.currentEvent.GetRewards(i);
											FrameUtil.AfterDelay(collectDelay, () => {

												// The threshold is marked collected only when the
												// delayed callback runs, not when its check mark is
												// shown.
												this.currentEvent.CollectThreshold(tempIndex);

												var service = GlobalState.PopupService;
												var config = new RewardPopupConfig()
												{
												Type = PopupType.Reward,
												rewardTextKey = currentEvent.Definition.translations.reward,
												multipleTextReward = currentEvent.Definition.translations.multipleReward,
												rewards = rewards,
												closeActions = collectActions,
												affirmativeActions = collectActions
												};
												service.EnqueueInFront(config);
												this.DecrementBlockadeCount();
											});
										}
								}
						}
						// Example trace: ShowProgress makes 1, two popups make 3, this makes 2,
						// each callback lowers it by one, and at 0 the blockade is removed.
						this.DecrementBlockadeCount();
				}

				protected void IncrementBlockadeCount()
				{
						if (this.blockadeCount == 0)
						{
								GlobalState.Blockade.Add(this);
						}

						this.blockadeCount++;
				}

				protected void DecrementBlockadeCount()
				{
						// Clamped at zero so extra decrements never make the count negative.
						this.blockadeCount = System.Math.Max(0, this.blockadeCount - 1);

						if (this.blockadeCount == 0)
						{
								GlobalState.Blockade.Remove(this);
						}
				}

				private void Start()
				{
						// Waiting until end of frame lets another script call Setup(LiveEvent)
						// first.
						FrameUtil.AtEndOfFrame(() =>
						{
								if (!this.setupFinished)
								{
										this.Setup();
								}
						});
				}
		}
}
