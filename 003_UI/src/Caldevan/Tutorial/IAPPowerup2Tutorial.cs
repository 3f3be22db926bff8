/*
 * Gives the player coins equal to one powerup's configured cost on the frame after Start. It then
 * dispatches a purchase-sourced coin receipt event and a coins bonus event for that amount.
 */
using Analytics.Events;
using UnityEngine;
using Util;

namespace Caldevan.Tutorial
{
	public class IAPPowerup2Tutorial : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
			int powerupCost = GlobalState.Instance.Config.purchasables.powerUpCost;
			var coins = GlobalState.User.purchasables.coins;
			var eventService = GlobalState.EventService;
			FrameUtil.OnNextFrame(() =>
			{
				coins.quantity += powerupCost;
				eventService.Dispatch(new ReceiveCoinsEvent(powerupCost, ReceiveCoinsEvent.Source.Purchase));
				
				
				eventService.Dispatch(new BonusReceivedEvent("coins", powerupCost));
			});
		}
	}
}
