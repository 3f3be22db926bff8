/*
 * Handles "deep_link" CRM events. On a click or ok button it looks up the event data's "type" in a
 * table of methods marked with DeepLinkHandlerAttribute, runs the match and marks the event
 * complete. Complete then runs for any button. The table is built once by reflection and kept in a
 * static field. The handler methods read the event data and award rewards through AwardGifts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using gs.crm;
using gs.popup;
using Service;
using UnityEngine;

using Analytics.Events;
using gs.log;
using UI.Popup;
using Util;

namespace CRM
{
	/// <summary>
	/// Handles a CRM action to gift items or open a URL after loading the URL from a popup
	/// </summary>
	public sealed class DeepLinkHandler : BaseCRMEventHandler
	{
		private const string ITEMS = "items";
		private const string GIFT_TYPE = "subtype";
		private const string GIFT_AMOUNT = "amount";

		private bool blockade;

		public override string EventType { get { return "deep_link"; } }

		private IDictionary<string, object> Data { get { return this.Event.data; } }

		/// <summary>
		/// Lookup of the client side methods that handle the
		/// deep link types sent from GameSparks.
		/// </summary>
		private static Dictionary<string, Action<DeepLinkHandler>> handlerDict;

		/// <summary>
		/// Builds the table on first use from this type's instance methods, public or not. Each
		/// attribute's Type string maps to a delegate that invokes the method with no arguments, so
		/// two methods with the same Type string would make Add throw.
		/// </summary>
		private Dictionary<string, Action<DeepLinkHandler>> GetHandlers()
		{
			if (handlerDict == null)
			{
				handlerDict = new Dictionary<string, Action<DeepLinkHandler>>();
				var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

				foreach (var method in this.GetType().GetMethods(flags))
				{
					var attribs = method.GetCustomAttributes( typeof(DeepLinkHandlerAttribute), false );
					if (attribs.Length > 0)
					{
						handlerDict.Add( ((DeepLinkHandlerAttribute)attribs[0]).Type, (instance) => method.Invoke(instance, Type.EmptyTypes) );
					}
				}
			}
			return handlerDict;
		}

		protected override void OnPopupButtonClick(object sender, ButtonClickArgs args)
		{
			if (args.id == CLICK_ID || args.id == OK_ID)
			{
				Action<DeepLinkHandler> action;
				var dict = GetHandlers();
				// A type with no registered method runs no action, but the event is still marked
				// complete.
				if (dict.TryGetValue(Data["type"] as string, out action))
				{
					action.Invoke(this);
				}
				this.Event.complete();
			}
			// Any button id ends the handler, including ids other than click or ok.
			Complete();
		}

		[DeepLinkHandler.DeepLinkHandlerAttribute("web_url")]
		private void WebURL()
		{
			if (Data.ContainsKey("link"))
			{
				string url = Data["link"] as string;

				// While a connection test is pending, further calls skip it. Both branches of the
				// callback clear the flag.
				if (!blockade)
				{
					blockade = true;
					NetworkUtil.TestConnection((error) =>
					{
						if (string.IsNullOrEmpty(error))
							{
								Application.OpenURL(url);
								blockade = false;
							}
						else
							{
								GlobalState.PopupService.EnqueueIfNotExist(new NoConnectionPopupConfig());
								blockade = false;
							}

					});
				}
			}

			// Gifts are awarded whether or not a link is present and whatever the connection
			// result.
			AwardGifts(Data);
		}

		[DeepLinkHandler.DeepLinkHandlerAttribute("gift_items")]
		private void GiftItem()
		{
			AwardGifts(Data);
		}

		[DeepLinkHandler.DeepLinkHandlerAttribute("gift_multiple_items")]
		private void GiftItems()
		{
			if (Data.ContainsKey(ITEMS))
			{
				var items = Data[ITEMS] as List<object>;
				var sortedList = new List<object>();
				if (items != null && items.Count > 0)
				{
					// Coin entries move to the front so they are awarded first. For example,
					// [hearts, coins, boosters] becomes [coins, hearts, boosters]. Because each
					// coin entry is inserted at index 0, two coin entries end up in reverse order.
					foreach (Dictionary<string, object> item in items)
					{
						object type = item[GIFT_TYPE];
						if (type.Equals("coins"))
						{
							sortedList.Insert(0, item);
						}
						else
						{
							sortedList.Add(item);
						}
					}
					foreach (Dictionary<string, object> item in sortedList)
					{
						AwardGifts(item as IDictionary<string, object>);
					}
				}
			}
		}

		/// <summary>
		/// A gift needs both a "subtype" and an "amount" key and is ignored otherwise. The amount
		/// goes through Convert.ToInt32, so a boxed long 50 becomes 50. An unknown subtype is
		/// logged instead of applied. The bonus event carries the CRM event id when there is one.
		/// </summary>
		private void AwardGifts(IDictionary<string, object> gift)
		{
			if (gift.ContainsKey(GIFT_TYPE) && gift.ContainsKey(GIFT_AMOUNT))
			{
				var rewardService = GlobalState.RewardService;

				var key = gift[GIFT_TYPE] as string;
				var value = Convert.ToInt32(gift[GIFT_AMOUNT]);

				if (rewardService.ContainsKey(key))
				{
					var reward = rewardService.Create(key);
					reward.Apply(value);

					if (this.Event != null && this.Event.eventId != null)
					{
						GlobalState.EventService.Dispatch(new BonusReceivedEvent("crm_" + key, value, this.Event.eventId));
					}
					else
					{
						GlobalState.EventService.Dispatch(new BonusReceivedEvent("crm_" + key, value));
					}
				}
				else
				{
					var logger = GlobalState.GetLogger(this.GetType());
					logger.Error(string.Format("CRM attempted to gift an invalid item key {0}", key));
				}
			}
		}

		private sealed class DeepLinkHandlerAttribute : Attribute
		{
			public string Type { get; private set; }

			public DeepLinkHandlerAttribute(string type)
			{
				this.Type = type;
			}
		}
	}
}
