/*
 * Coin store button that may show a pip alert. At Start, if an alert object is set, it picks a
 * store short list by bundle availability and payer status. It lights the pip when ValidateBundles
 * rejects that list and some available item has a discount. Buy hides the pip, saves the same list
 * and opens the store.
 */
namespace UI.Callbacks
{
	using System.Collections.Generic;
	using System.Linq;

	using UnityEngine;

	using Popup;
	
	using StoreItem = GameConfig.StoreConfig.StoreItem;
	using CRM.Placement;

	public class PurchaseCoins : MonoBehaviour
	{
		public GameObject PipAlert;
		
		/// <summary>
		/// Set in CheckPipEnabled and saved by Buy; it stays null if the pip check never ran.
		/// </summary>
		private object[] parsedStoreList;

		private void Start()
		{
			if (this.PipAlert != null)
			{
				this.CheckPipEnabled();
			}
		}



		private void CheckPipEnabled()
		{
			Dictionary<string, StoreItem> shopSkusDict = GlobalState.Instance.Config.stores.GetSkusDictionary();

			var hasBundles = StorePopup.ShortListHasBundlesAvailables(shopSkusDict);

			string[] storeShortList;
			// No bundles selects the expanded lists and bundles select the normal ones; hasPaid
			// above 0 picks the payer variant.
			if (!hasBundles)
			{
				storeShortList = GlobalState.User.hasPaid > 0 ? GlobalState.Instance.Config.storesV2.expandedPayer : GlobalState.Instance.Config.storesV2.expandedNonPayer;
			}
			else
			{
				storeShortList = GlobalState.User.hasPaid > 0 ? GlobalState.Instance.Config.storesV2.normalPayer : GlobalState.Instance.Config.storesV2.normalNonPayer;
			}

			parsedStoreList = storeShortList.Cast<object>().ToArray();

			if (!GlobalState.User.purchasables.bundles.ValidateBundles(parsedStoreList))
			{
				for (var i = 0; i < storeShortList.Length; ++i)
				{
					// Every short-list id must exist in the sku dictionary, or the indexer throws.
					var storeItem = shopSkusDict[storeShortList[i]];
						
					if (!StorePopup.IsStoreItemAvailable(storeItem))
					{
						continue;
					}

					// Items without a positive discount don't count; the first available
					// discounted item shows the pip and stops the scan.
					if (storeItem.discountPercentage <= 0)
					{
						continue;
					}

					PipAlert.SetActive(true);
					break;
				}
			}
		}

		public void Buy()
		{
			if (this.PipAlert != null)
			{
				this.PipAlert.SetActive(false);
				GlobalState.User.purchasables.bundles.SaveBundles(this.parsedStoreList);
			}

			var popupConfig = new PopupConfig()
			{
				Type = PopupType.DefaultStore,
				Origin = PopupType.DefaultStore,
			};
			
			// While the daily challenge event popup is showing, the store goes through the
			// auxiliary close path; otherwise it is queued in front.
			if (GlobalState.DailyChallengeService.EventPopupShowed)
			{
				GlobalState.PopupService.EnqueueInFrontAuxAndClose(popupConfig);
			}
			else
			{				
				GlobalState.PopupService.EnqueueInFront(popupConfig);
			}
		}
	} //class
} //namespace
