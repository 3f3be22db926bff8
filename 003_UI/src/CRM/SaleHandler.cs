/*
 * Handles "sale" events. The purchase or ok button subscribes to the purchase outcome and builds a
 * bundled-item list from the data's "items". It registers that list on the SKU from "package"
 * together with "coins", then starts the purchase. A later success marks the event complete and
 * dispatches CheckForSaleEvent, and either outcome calls Complete again.
 */
using gs.crm;
using gs.popup;
using Service;

namespace CRM
{
	using Store;

	public sealed class SaleHandler : BaseCRMEventHandler
	{
		private const string PURCHASE_ID = "purchase";
		private const string PACKAGE = "package";
		private const string ITEMS = "items";
		private const string TYPE = "type";
		private const string AMOUNT = "amount";

		public override string EventType { get { return "sale"; } }
		
		protected override void OnPopupButtonClick(object sender, ButtonClickArgs args)
		{
			bool okPressed = ((args.id == PURCHASE_ID) || (args.id == OK_ID));
			if (okPressed)
			{
				// notify the parent class when a purchase is successful
				GlobalState.EventService.AddEventHandler<PurchaseSuccessEvent>(OnPurchaseComplete);
				// Success and failure share one callback, and that callback removes both
				// subscriptions, so only the first outcome is acted on.
				GlobalState.EventService.AddEventHandler<PurchaseFailureEvent>(OnPurchaseComplete);

				// we need to initiate a purchase request here to make this work properly.
				System.Collections.Generic.List<GameConfig.StoreConfig.BundledItem> items = null;
				if (Event.data.ContainsKey(ITEMS))
				{
					var list = Event.data[ITEMS] as System.Collections.Generic.List<object>;
					if (list != null && list.Count > 0)
					{
						items = new System.Collections.Generic.List<GameConfig.StoreConfig.BundledItem>(list.Count);
						// Items missing "type" or "amount" are skipped. The amount must be a boxed
						// long, for example 5L becomes 5, because the (long) unboxing cast rejects
						// other types. When "items" is absent or empty, items stays null.
						foreach (System.Collections.Generic.Dictionary<string, object> item in list)
						{
							if (item.ContainsKey(TYPE) && item.ContainsKey(AMOUNT))
							{
								items.Add
								(
									new GameConfig.StoreConfig.BundledItem
									{
										itemID = item[TYPE] as string,
										quantity = System.Convert.ToInt32((long)item[AMOUNT])
									}
								);
							}
						}
					}
				}
				string sku = Event.data[PACKAGE] as string;
				// When the data has no "coins" key, -1 is passed.
				StoreHelper.SetBundledItemsInCRMSku( items, System.Convert.ToInt32(Event.data.ContainsKey("coins") ? Event.data["coins"] : -1), sku);
				GlobalState.Store.BuySKU( sku, items);
			}
			// The handler completes right away for every button, without waiting for the purchase
			// result.
			Complete();
		}

		private void OnPurchaseComplete(GameEvent gameEvent)
		{
			Service.EventService eventService = GlobalState.EventService;
			eventService.RemoveEventHandler<PurchaseSuccessEvent>(OnPurchaseComplete);
			eventService.RemoveEventHandler<PurchaseFailureEvent>(OnPurchaseComplete);

			if (gameEvent is PurchaseSuccessEvent)
			{
				// complete the CRM Event and dispatch a signal to clear the placement triggers if the purchase was successful
				Event.complete();
				eventService.Dispatch(new CheckForSaleEvent());
			}
			Complete();
		}
	}
}
