/*
 * Shows the countdown of one live event, found by its key on every update tick. The text changes
 * only when the remaining seconds differ from the last value shown. At zero, or when a completion
 * event for the same key arrives, it stops receiving updates and completion events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace LiveEvents.UI
{
		public class LiveEventUITimer : MonoBehaviour, UpdateReceiver
		{
				private long SecondsRemaining
				{
						get
						{
							var events = GlobalState.LiveEventService.Events;
						
							// An event missing from the service reads as 0 seconds, which ends the
							// timer.
							if (events.ContainsKey(this.eventKey))
							{
								return events[this.eventKey].TimeRemaining;
							}

							return 0;
						}
				}

				public Text timerText;
				/// <summary>
				/// Starts at 0, so the first positive reading always updates the text.
				/// </summary>
				private long previousRemaining;
				private string eventKey;

				public void Setup(LiveEvent currentEvent)
				{
						this.eventKey = currentEvent.ScheduleData.EventKey;

						GlobalState.UpdateService.Updates.Add(this);
						GlobalState.EventService.AddEventHandler<LiveEvents.Events.LiveEventCompleteEvent>(OnLiveEventComplete);
				}

				public void OnUpdate()
				{
						if (this.SecondsRemaining <= 0)
						{
								this.timerText.text = Util.DateTimeUtil.ReadableStringForUnixTimestamp(0);
								// Only unregisters the handlers; the object stays alive.
								this.OnDestroy();
								return;
						}

						if (this.SecondsRemaining != this.previousRemaining)
						{
								this.previousRemaining = this.SecondsRemaining;
								this.timerText.text = Util.DateTimeUtil.ReadableStringForUnixTimestamp(this.SecondsRemaining);
						}
				}

				public void OnDestroy()
				{
						GlobalState.UpdateService.Updates.Remove(this);
						GlobalState.EventService.RemoveEventHandler<LiveEvents.Events.LiveEventCompleteEvent>(OnLiveEventComplete);
				}

				private void OnLiveEventComplete(LiveEvents.Events.LiveEventCompleteEvent gameEvent)
				{
						if (gameEvent.eventKey == this.eventKey)
						{
								this.OnDestroy();
						}
				}
		}
}
