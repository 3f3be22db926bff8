using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Registry;
using Util;
using gs;
using gs.log;
using gs.popup;
using gs.crm;
using Analytics.Events;

public class StorekitInitailizedEvent : GameEvent {}

namespace CRM
{
	public class CheckForSaleEvent : GameEvent {}
    /// <summary>
    /// Drives CRM popups: placement triggers are queued, each is sent to GS.Api.CRM.checkForEvent
    /// after a connection test, and any event it returns is shown through the handler registered
    /// for its type.
    /// </summary>
    public sealed class CRMEventMonitor : MonoBehaviour, UpdateReceiver, Registry.Blockade
    {
		[UnityEngine.SerializeField]
		private RectTransform crmBlockerTransform;

		[UnityEngine.SerializeField]
		private UnityEngine.Camera mainCamera;

		[UnityEngine.SerializeField]
		private GameObject saleBadgePrefab;

		public static string SALE_CRM_CLICK_EVENT_TYPE = "map_badge_click_sale";
		private const string SALE_CRM_EVENT_TYPE = "sale";
		private long endTimestamp;

		public long SaleCountdown
		{
			get; private set;
		}
		private readonly List<string> triggerQueue = new List<string>();
		private Dictionary<string, Type> eventHandlers;

		private CustomerRelationshipEvent currentEvent;
		private gs.log.Logger logger;

		private GameObject saleBadge;
		private bool queueingSale;

		private  List<CRMEventHandler> triggeredHandlers = new List<CRMEventHandler>();
		public bool PopupActive
		{
			get{ return crmBlockerTransform.gameObject.activeSelf; }
		}
		private bool repeatMapIcons = true;
		private string lastTrigger;
		private bool saleActive;

		private bool tutorialActive;

		public bool SaleActive {
			get{ return saleActive; }
		}

		public Registry.BlockadeType BlockadeType
		{
			get{ return Registry.BlockadeType.Popups; }
		}

		// Monitor initialization
		public void Start()
		{
			// Get handlers for each event type
			this.eventHandlers = ReflectionUtil.GetDerivedTypes<CRMEventHandler>().ToDictionary(type => ( (CRMEventHandler) Activator.CreateInstance(type) ).EventType);

			// adds the event handlers to the persistent event service once the store kit is initialized.
			Service.EventService eventService = GlobalState.EventService;
			// The handlers are registered only once StorekitInitailizedEvent fires, so placements
			// dispatched before then are never queued.
			eventService.Persistent.AddEventHandler<StorekitInitailizedEvent>(() =>
			{
				eventService.Persistent.AddEventHandler<FTUE.TutorialActiveEvent>( tae => { tutorialActive = tae.active; });
				eventService.Persistent.AddEventHandler<Placement.PlacementEvent>(e => { EnqueueTrigger(e.name); });
				eventService.Persistent.AddEventHandler<TransitionToLevelEvent>(OnSceneLoaded);
				eventService.Persistent.AddEventHandler<Android.AndroidBackButtonEvent>(OnBackButton);
				eventService.Persistent.AddEventHandler<CheckForSaleEvent>(CheckForSale);
			});

			this.logger = GlobalState.GetLogger(this.GetType());
		}

		// Date needs to be checked
		public void OnUpdate()
		{
			// Reaching zero unregisters the monitor from persistent updates; DisplayEvent re-adds
			// it when another sale is shown.
			if (SaleCountdown <= 0)
			{
				GlobalState.UpdateService.PersistentUpdates.Remove(this);
				return;
			}
			else
			{
				long unixTime = DateTimeUtil.GetUnixTime();
				// Both values are unix seconds, so with endTimestamp 1000 and a current time of
				// 940 the countdown is 60.
				SaleCountdown = endTimestamp - unixTime;
			}
		}

		private void OnBackButton()
		{
			if(PopupActive && triggeredHandlers.Count > 0)
			{
				(triggeredHandlers[0] as BaseCRMEventHandler).Complete();
			}
		}

		private void EnqueueTrigger(string trigger)
		{
			// Identical triggers are kept only once while queued, so repeated placements cannot
			// stack copies of the same popup.
			if (!triggerQueue.Contains(trigger)) // avoid duplicated triggers - saves some CPU / memory
			{
				triggerQueue.Add(trigger);
			}

			this.ProcessTrigger();
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			if (!pauseStatus) { this.ProcessTrigger(); }
		}

		private void ProcessTrigger()
		{
			// Nothing is processed while the connection test reports an error; the queue waits for
			// the next trigger or for the app to resume.
			NetworkUtil.TestConnection(
				(error) =>
			{
				if (string.IsNullOrEmpty(error))
				{
					if (triggerQueue.Count > 0)
					{
						// look for PlacementEvents that want to be triggered immediately - if found, cancel and close all other placement triggers
						// so that we still show this one ASAP
						int index = triggerQueue.IndexOf(SALE_CRM_CLICK_EVENT_TYPE);
						// The flag stays set across calls until a trigger is actually taken, and
						// OnHandlerComplete reads it to skip respawning placements.
						queueingSale |= index != -1;

						bool reinsertMapReady = false;
						if(currentEvent == null)
						{
							index = 0;
						}
						else if (currentEvent.type == "map_badge" && triggerQueue[0] != "map_ready")
						{
							reinsertMapReady = true;
							index = 0;
						}

						if (index != -1)
						{
							string trigger = triggerQueue[index];
							this.lastTrigger = trigger;

							triggerQueue.RemoveAt(index);

							// Closing the open handlers runs their completion callbacks, which
							// themselves call ProcessEvent.
							if (triggeredHandlers.Count != 0 && ( queueingSale || reinsertMapReady ))
							{
								CloseAllHandlers();
							}
							queueingSale = false;

							currentEvent = GS.Api.CRM.checkForEvent(trigger); // fetch event for the trigger (possibly null)

							this.ProcessEvent();

							CheckSaleBadge();


							// noticed that map icons were not updating when you use use more lives from in an popup on top of the map. adding this fixed *most* of it
							if(reinsertMapReady)
							{
								this.EnqueueTrigger("map_ready");
							}
						}
					}
				}
			});
		}

		private void CheckForSale()
		{
			CustomerRelationshipEvent saleEvent = GS.Api.CRM.checkForEvent(SALE_CRM_CLICK_EVENT_TYPE);
			saleActive = saleEvent != null;
			CleanUpEvent(saleEvent);
		}

		private void CheckSaleBadge()
		{
			string currentSceneName = SceneManager.GetActiveScene().name;
			if (SaleCountdown > 0 && saleBadge == null && currentSceneName == "Map")
			{
				saleBadge = Instantiate(saleBadgePrefab);
				saleBadge.GetComponent<SaleBadge>().Initialize(this);
				saleBadge.SetActive(false);
				GlobalState.EventService.Dispatch(new Placement.SaleBadgeInstantiatedEvent(saleBadge));
			}
		}

		private void ProcessEvent()
		{
			// check to see if a popup and the index is valid
			string currentSceneName = SceneManager.GetActiveScene().name;
			// Splash never shows popups; an empty or exhausted event is dropped and the queue
			// moves on, recursing once per trigger taken.
			if (currentEvent != null && currentEvent.hasNext() && currentSceneName != "Splash")
			{
				// found a valid event, so display it
				DisplayEvent();
			}
			else
			{
				// there's no valid event to display so get the next event in the queue
				currentEvent = null;
				ProcessTrigger();
			}
		}

		private void DisplayEvent()
		{
			Type type;

			bool valid = true;
			string sku = string.Empty;
			// Ignore type SKU Iff SKU doesn't exist
			if ( currentEvent.data.ContainsKey("sku") || currentEvent.data.ContainsKey("package") )
			{
				if(currentEvent.data.ContainsKey("sku"))
				{
					sku = (string)currentEvent.data["sku"];
				}
				else if (currentEvent.data.ContainsKey("package") )
				{
					sku = (string)currentEvent.data["package"];
				}
				valid = GlobalState.Store.CheckSKU( sku );
			}

			// create a new instance of the handler and assign it to the current Display
			if (eventHandlers.TryGetValue(currentEvent.type, out type) && valid != false)
			{
				CRMEventHandler handler = (CRMEventHandler)Activator.CreateInstance(type);
				handler.OnComplete += OnHandlerComplete;
				handler.OnTrigger += OnHandlerTrigger;

				// OnHandlerComplete asks the CRM service again with this trigger to learn whether
				// a follow-up event is still pending.
				handler.EventTrigger = lastTrigger; // Store the trigger in the handler

				triggeredHandlers.Add(handler);

				// set the popup position
				this.SetPopupPosition(currentEvent.popup);
				handler.Initialize(currentEvent);

				if (currentEvent.type == SALE_CRM_EVENT_TYPE)
				{
					// convert to cs time
					this.endTimestamp = this.currentEvent.expireAt / 1000;

					// Compare to cs time
					long unixTime = DateTimeUtil.GetUnixTime();
					this.SaleCountdown = this.endTimestamp - unixTime;

					GlobalState.UpdateService.PersistentUpdates.Add(this);
					saleActive = true;
				}
			}
			else
			{
				if ( !valid ) {
					logger.Error(string.Format("CRM: InvalidSku '{0}'", sku ) );
				}
				else
				{
					logger.Error(string.Format("CRM: Unhandled event type '{0}'", this.currentEvent.type));
				}

				// attempt to process the next event
				this.currentEvent = null;
				this.ProcessEvent();
			}
		}

		private void SetPopupPosition(Popup popup)
		{
			string type = currentEvent.type;
			UnityEngine.Vector2 spawnPos = UnityEngine.Vector2.zero;

			GameConfig.CRMOffsetConfig offset = GlobalState.Instance.Config.crmOffsetConfig;

			if (type == "map_badge")
			{
				string currentSceneName = SceneManager.GetActiveScene().name;

				if (currentSceneName == "Map")
				{
					// The y offset is a percentage of screen height, so with height 100, a 10
					// offset and a 1920 screen the badge sits 292 pixels below the top edge.
					float mapBadgePosY = popup.height + Screen.height * ( offset.mapBadgeOffset.y/100f);

					spawnPos.x = offset.mapBadgeOffset.x;
					spawnPos.y = Screen.height - mapBadgePosY;
				}
			}
			else
			{
				// Add blockade
				spawnPos.x = ( Screen.width - popup.width ) / 2 + offset.popupOffset.x;
				spawnPos.y = ( Screen.height - popup.height ) / 2 + offset.popupOffset.y;
				crmBlockerTransform.gameObject.SetActive(true);
				GlobalState.Blockade.Add(this);
			}

			popup.x = (int)spawnPos.x;
			popup.y = (int)spawnPos.y;
		}

		private void OnHandlerComplete(CRMEventHandler handler)
		{
			handler.OnComplete -= this.OnHandlerComplete;
			handler.OnTrigger -= this.OnHandlerTrigger;

			var manager = GS.Api.CRM;
			CustomerRelationshipEvent triggeredEvent = manager.checkForEvent(handler.EventTrigger);
			CustomerRelationshipEvent saleEvent = manager.checkForEvent(SALE_CRM_CLICK_EVENT_TYPE);

			if(handler.EventType == SALE_CRM_EVENT_TYPE)
			{
				if (triggeredEvent == null && saleEvent == null)
				{
					// The countdown ends only when neither the original trigger nor a sale click
					// still returns an event.
					SaleCountdown = 0;
				}
			}
			saleActive = saleEvent != null;
			// Remove blockade
			crmBlockerTransform.gameObject.SetActive(false);
			GlobalState.Blockade.Remove(this);

			triggeredHandlers.Remove(handler);
			handler.Dispose();

			// Spawn all placement assets for the trigger
			string currentSceneName = SceneManager.GetActiveScene().name;

			// Do not spawn duplicate CRM assets
			if( !queueingSale && repeatMapIcons )
			{
				if (currentSceneName == "Splash")
				{
					Placement.PlacementEvent.Dispatch(Placement.BasicPlacementType.PlayScreen);
				}
				else if(currentSceneName == "Map")
				{
					Placement.PlacementEvent.Dispatch(Placement.BasicPlacementType.MapReady);
				}
			}

			// attempt to process the next trigger handler
			this.ProcessEvent();
		}

		private void OnHandlerTrigger(CRMEventHandler handler, string trigger)
		{
			// Follow-up triggers from a popup go to the front of the queue so they show before
			// older placements.
			if (!tutorialActive)
			{	// no crm events during tutorial
				triggerQueue.Insert(0, trigger);
				this.ProcessTrigger();
			}
		}

		private void OnSceneLoaded()
		{
			// The queue is emptied before the handlers are closed so their completion callbacks
			// find nothing left to show.
			triggerQueue.Clear();
			// Close all popups on loading new scene.
			// Fixes: new Map popup object overwrites the x_close() position of existing popup.
			CloseAllHandlers();

			// On scene swap trigger map_sale slot machine placement is destroyed - so we needs to nullify out
			if (saleBadge != null)
			{
				Destroy(saleBadge);
				saleBadge = null;
			}

			// clear out the queue and force an update of the next icons when a scene is loaded
			triggerQueue.Clear();
			this.currentEvent = null;
		}

		private void CloseAllHandlers()
		{
			repeatMapIcons = false;
			// Caps the loop in case a handler's Complete does not remove it from
			// triggeredHandlers.
			int maxLoop = 100;
			while( triggeredHandlers.Count > 0 && maxLoop > 0 )
			{
				--maxLoop;
				(triggeredHandlers[0] as BaseCRMEventHandler).Complete();
			}
			repeatMapIcons = true;
		}


		private static void CleanUpEvent(CustomerRelationshipEvent crmEvent)
		{
			if (crmEvent != null && crmEvent.popup != null)
			{
				crmEvent.popup.Dispose();
			}
		}
    }
}
