/*
 * Sells extra moves for coins when a level runs out of moves, either at the standard configured
 * price or as a discounted special offer described by OutOfMovesPopupConfig. Start picks the mode
 * from the config's discount. Affirmative then charges the stored cost or, when coins fall short,
 * sends the player to the store with this same popup queued after it.
 */
using Analytics;
using CRM;
using Localization;
using UnityEngine;
using Util;
using UI.Popup;
using UnityEngine.UI;

namespace UI.Popup
{
	public class OutOfMovesPopup : Popup
	{

		private int cost;

		[SerializeField]
		private Text costText;

		[SerializeField]
		private LocalizedText bodyText;
		
		[SerializeField]
		private GameObject[] purchaseObjects;

		[SerializeField]
		private GameObject[] freeObjects;

		[SerializeField]
		private LocalizedText specialOfferBody;

		[SerializeField]
		private Image boosterImage;

		[SerializeField]
		private Text saleText;

		[SerializeField]
		private Text salePriceText;
		
		[SerializeField]
		private ParticleSystem godRays;

		[SerializeField]
		private Color godRayColor;

		[SerializeField]
		private UnityEngine.Events.UnityEvent specialOfferActions;

		public int Cost
		{
			get
			{
				return cost;
			}
			set
			{
				
				cost = value;
				// Going through this setter refreshes the label and the paid and free object sets;
				// writing the backing field alone does not.
				UpdateButton();
			}
		}

		private void  Start()
		{
			var purchasables = Util.SingletonBehaviour<GlobalState>.Instance.Config.purchasables;
			var config = (OutOfMovesPopupConfig)Config;

			float discount = config.discount;
			if (discount > 0f)
			{
				specialOfferActions.Invoke();
				// This assigns the field, not Cost, so UpdateButton does not run: costText keeps
				// the base price while salePriceText shows the discounted one.
				cost = config.cost;

				costText.text = config.basePrice.ToString();
				specialOfferBody.ReformatText(purchasables.boughtMovesAwarded);
				if(saleText != null)
					saleText.text = string.Format("{0}%", (int)(discount*100f));
				salePriceText.text = config.cost.ToString();

				if (boosterImage != null && !string.IsNullOrEmpty(config.booster))
				{
					// The icon is loaded by appending "_icon" to the booster name from the config.
					boosterImage.sprite =  GlobalState.AssetService.LoadAsset<Sprite>(config.booster + "_icon");
					boosterImage.transform.parent.gameObject.SetActive(true);
					print("Booster offered: " + config.booster);
				}

				if (godRays != null)
				{
					godRays.startColor = godRayColor;
				}
			}
			else
			{
				bodyText.ReformatText(purchasables.boughtMovesAwarded);
				Cost = purchasables.movesBuyCost;
			}
		}

		/// <summary>
		/// Buys the moves for Cost coins. Short of coins, nothing is taken and the store opens
		/// with this popup after it (an affirmative close, so the level is not lost).
		/// </summary>
		public override void Affirmative()
		{
			if (GlobalState.Blockade.PopupInputBlocked)
			{
				return;
			}

			State.Coins coins = GlobalState.User.purchasables.coins;
			if (coins.quantity < cost)
			{
				// Next reuses this popup's own Config, so after the store the same offer at the
				// same cost is shown again.
				NextPopup = new GenericPopupConfig
				{
					Type = PopupType.DefaultStore,
					Priority = PopupPriority.High,
					Next = Config
				};
			}
			else
			{
				coins.quantity -= cost;
				GlobalState.EventService.Dispatch(new PurchasedExtraMovesEvent());
			}
			base.Affirmative();
		}

		private void UpdateButton()
		{
			costText.text = Cost.ToString();
			
			// A cost of 0 shows only the free objects, and a negative cost hides both sets.
			GameObjectUtil.SetActive(purchaseObjects, cost > 0);
			GameObjectUtil.SetActive(freeObjects, cost == 0);
		}
	}

	public class OutOfMovesPopupConfig : PopupConfig
	{
		public readonly int cost;

		public readonly float discount;

		public readonly int basePrice;

		public readonly string booster;

		public readonly int boosterPrice;

		public OutOfMovesPopupConfig(int cost, float discount, int basePrice, string booster, int boosterPrice)
		{
			this.cost = cost;
			this.discount = discount;
			this.basePrice = basePrice;
			this.booster = booster;
			this.boosterPrice = boosterPrice;
		}
	}
}
