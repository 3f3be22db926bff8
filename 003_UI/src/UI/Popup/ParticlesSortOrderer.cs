/*
 * Draws a particle effect one sorting step lower while any popup is shown, by counting open popups
 * from display and close events subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;

namespace UI.Popup
{
	[RequireComponent(typeof(ParticleSystem))]
	public class ParticlesSortOrderer : MonoBehaviour 
	{
		int layersInFront = 0;

		Renderer particleRenderer;

		bool IsInFront { get { return layersInFront == 0; } }

		void Start()
		{
			particleRenderer = GetComponent<Renderer>();

			var eventService = GlobalState.EventService;
			eventService.AddEventHandler<PopupClosedEvent>(OnPopupClosed);
			eventService.AddEventHandler<PopupDisplayedEvent>(OnPopupDisplayed);
		}

		void OnDestroy()
		{
			Service.EventService eventService = GlobalState.EventService;
			eventService.RemoveEventHandler<PopupClosedEvent>(OnPopupClosed);
			eventService.RemoveEventHandler<PopupDisplayedEvent>(OnPopupDisplayed);
		}

		private void OnPopupDisplayed (PopupDisplayedEvent gameEvent)
		{
			if (IsInFront)
			{
				// One layer behind the popups.
				particleRenderer.sortingOrder--;
			}

			// Only the first of several stacked popups lowers the order; with order 5 and two
			// popups open it stays at 4 until both close, then returns to 5.
			layersInFront++;
		}

		private void OnPopupClosed (PopupClosedEvent gameEvent)
		{
			layersInFront--;

			if (IsInFront)
			{
				// In front of the background.
				particleRenderer.sortingOrder++;
			}
		}
	}
}
