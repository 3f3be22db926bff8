/*
 * Sells a full heart refill for coins and routes players to the friend-based heart popups. Setup
 * adds the purchase as an affirmative action, adds a close action that dispatches an out-of-lives
 * placement event while hearts are still zero, and fills in the price label from the global
 * config. When coins are short, BuyHeartsRefill queues the store and then this popup again through
 * NextPopup.
 */
using Analytics;
using Analytics.Events;
using CRM.Placement;
using Social;
using UnityEngine;
using Util;
using UI.Popup;
using UnityEngine.UI;
using Action = System.Action;

namespace UI.Popup
{
	public class OutOfHeartsPopup : Popup
	{

		[SerializeField]
		private Text buttonCost;

		public OutOfHeartsPopup()
		{
		}

		public override void Setup(PopupConfig genericConfig)
		{
			base.Setup(genericConfig);

			AddAction(ref genericConfig.affirmativeActions, BuyHeartsRefill);
			AddAction(ref genericConfig.closeActions, delegate
			{
				if (GlobalState.User.purchasables.hearts.quantity == 0)
				{
					PlacementEvent.Dispatch(BasicPlacementType.OutOfLives);
				}
			});

			if (buttonCost != null)
			{
				buttonCost.text = Util.SingletonBehaviour<GlobalState>.Instance.Config.purchasables.heartBuyCost.ToString();
			}
		}

		public void PressAskSendButton(bool isAsk)
		{
			if (!GlobalState.Blockade.PopupInputBlocked)
			{
				// The popup closes before the login check, so the ask or send popup is queued only
				// after a successful login; otherwise nothing follows.
				Close();

				PopupType popupType = isAsk ? PopupType.AskFriendsForHearts : PopupType.SendHearts;

				FBHelper.VerifyLogin(base.gameObject, delegate(bool isLoggedIn)
				{
					if (isLoggedIn)
					{
						PopupHelper.Enqueue(popupType);
					}
				});
			}
		}

		private void BuyHeartsRefill()
		{
			State.Purchasables purchasables = GlobalState.User.purchasables;
			GameConfig.PurchasableConfig purchasableConfig = Util.SingletonBehaviour<GlobalState>.Instance.Config.purchasables;
			if (purchasables.coins.quantity < purchasableConfig.heartBuyCost)
			{
				PlacementEvent.Dispatch(BasicPlacementType.OutOfCurrency);
				NextPopup = new GenericPopupConfig
				{
					Type = PopupType.DefaultStore,
					Priority = PopupPriority.High,
					Next = new GenericPopupConfig
					{
						Type = PopupType.OutOfHearts
					}
				};
			}
			else
			{
				purchasables.coins.quantity -= purchasableConfig.heartBuyCost;
				// This adds maxHearts to the current count rather than setting it; with 2 hearts
				// and maxHearts 5 the player ends with 7.
				purchasables.hearts.quantity += purchasableConfig.maxHearts;
				GlobalState.EventService.Dispatch<GameItemBuyEvent>(new GameItemBuyEvent("hearts", "coins", purchasableConfig.heartBuyCost, purchasableConfig.maxHearts));
			}
		}
	}
}
