/*
 * Handles "map_badge" events. A button press first tests the connection. On success, the click
 * button marks the event complete and raises a trigger named from the data's "type", and the
 * handler then completes. On failure it queues a no-connection popup and disposes without
 * completing. The blockade flag ignores presses while a test is pending.
 */
using gs.crm;
using gs.popup;
using Registry;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace CRM
{
	using Placement;

	public sealed class MapBadgeHandler : BaseCRMEventHandler
	{
		public const string MAP_BADGE  = "map_badge" ;

		private bool blockade;

		public override string EventType { get { return MAP_BADGE; } }

		protected override void OnPopupButtonClick(object sender, ButtonClickArgs args)
		{
			if(!blockade)
			{
				blockade = true;
				NetworkUtil.TestConnection((error) =>
				{
					if (string.IsNullOrEmpty(error))
					{
						if (args.id == CLICK_ID)
						{
							Event.complete();
							Trigger(PlacementType.MapBadgeClick( Event.data["type"] as string));
						}
						Complete();
						blockade = false;
					}
					else
					{
						GlobalState.PopupService.EnqueueIfNotExist(new UI.Popup.NoConnectionPopupConfig());
						Dispose ();
						blockade = false;
					}

				});
			}
		}
	}
}
