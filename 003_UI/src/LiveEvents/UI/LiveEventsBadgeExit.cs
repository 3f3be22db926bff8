/*
 * Exit badge for the sections outside the normal one: it opens the live event menu or returns to
 * the main map. An Android back press with no queued popup, and any live event completion, also
 * return to the main map. Both handlers are removed on destroy.
 */
using Android;
using LiveEvents.Events;
using UI.Popup;
using UnityEngine;

namespace LiveEvents.UI
{
		public class LiveEventsBadgeExit : MonoBehaviour
		{

				private void Start()
				{
						GlobalState.EventService.AddEventHandler<AndroidBackButtonEvent>(this.OnAndroidBackButton);
						GlobalState.EventService.AddEventHandler<LiveEventCompleteEvent>(this.RemoveBadge);
				}	

				public void ShowEventsPopup()
				{
						PopupHelper.Enqueue(PopupType.LiveEventMenu);
				}

				public void ReturnToMainMap()
				{
						SideContent.OpenSideContentMap.ReturnToMainMap();
				}

				private void RemoveBadge()
				{
						SideContent.OpenSideContentMap.ReturnToMainMap();
				}

				private void OnAndroidBackButton()
				{
						// The back press is ignored while any popup is queued.
						if (GlobalState.PopupService.Queue.Count <= 0)
						{
								this.ReturnToMainMap();
						}
				}

				private void OnDestroy()
				{
						GlobalState.EventService.RemoveEventHandler<AndroidBackButtonEvent>(this.OnAndroidBackButton);
						GlobalState.EventService.RemoveEventHandler<LiveEventCompleteEvent>(this.RemoveBadge);
				}
		}
}
