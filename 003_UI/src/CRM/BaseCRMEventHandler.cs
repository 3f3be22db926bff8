/*
 * Shows the popup of one CRM event and reports back to its owner through OnComplete and OnTrigger.
 * Initialize stores the event, subscribes to the popup's load failure and button clicks, starts
 * listening for PopupDisplayedEvent and then shows the popup. On a PopupDisplayedEvent it hides
 * itself and waits for AllPopupsClosedEvent to show it again, so exactly one of those two
 * listeners is active at a time. Dispose removes both listeners and releases the popup. Subclasses
 * decide what each button does and call Complete or Trigger.
 */
using System;
using gs.crm;
using gs.popup;

namespace CRM
{
	public abstract class BaseCRMEventHandler : CRMEventHandler, IDisposable
	{
		#pragma warning disable
		public event Action<CRMEventHandler> OnComplete;
		public event Action<CRMEventHandler, string> OnTrigger;
		#pragma warning restore

		protected const string CLICK_ID = "click";
		protected const string OK_ID = "ok";

		public abstract string EventType { get; }
		public string EventTrigger { get; set; }

		public CustomerRelationshipEvent Event { get; private set; }
		protected Popup Popup { get { return this.Event.popup; } }

		protected abstract void OnPopupButtonClick(object sender, ButtonClickArgs args);

		public void Initialize(CustomerRelationshipEvent currentEvent)
		{
			this.Event = currentEvent;

			this.Popup.PopupLoadFailed += this.OnPopupLoadFailed;
			this.Popup.onButtonClick += OnPopupButtonClick;

			GlobalState.EventService.AddEventHandler<PopupDisplayedEvent>(OnPopupDisplayed);
			this.Popup.show();
		}

		public void Dispose()
		{
			GlobalState.EventService.RemoveEventHandler<PopupDisplayedEvent>(OnPopupDisplayed);
			GlobalState.EventService.RemoveEventHandler<AllPopupsClosedEvent>(OnAllPopupsClosed);

			// Dispose may run before Initialize, while Event is still null, so only the popup
			// cleanup is guarded; removing both event-service listeners always runs.
			if (this.Event != null && this.Event.popup != null)
			{
				this.Popup.PopupLoadFailed -= this.OnPopupLoadFailed;
				this.Popup.onButtonClick -= OnPopupButtonClick;
				this.Popup.hide();
				this.Popup.Dispose();
			}
		}

		public void Complete()
		{
			if ( OnComplete != null)
			{
				OnComplete(this);
			}
		}

		protected void Trigger(string trigger)
		{
			if ( OnTrigger != null)
			{
				OnTrigger(this, trigger);
			}
		}

		/// <summary>
		/// A popup that fails to load raises OnComplete just as a dismissed one would.
		/// </summary>
		protected virtual void OnPopupLoadFailed(object sender, PopupEventArgs args)
		{
			this.Complete();
		}

		private void OnPopupDisplayed()
		{
			GlobalState.EventService.RemoveEventHandler<PopupDisplayedEvent>(OnPopupDisplayed);
			GlobalState.EventService.AddEventHandler<AllPopupsClosedEvent>(OnAllPopupsClosed);
			Popup.hide();
		}

		private void OnAllPopupsClosed()
		{
			GlobalState.EventService.AddEventHandler<PopupDisplayedEvent>(OnPopupDisplayed);
			GlobalState.EventService.RemoveEventHandler<AllPopupsClosedEvent>(OnAllPopupsClosed);
			Popup.show();
		}
	}
}
