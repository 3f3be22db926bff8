/*
 * Buys boosters with coins. The popup overload reads price and amount from the booster config and
 * buys only when the user holds none of that booster and can afford it. Otherwise, if the user
 * cannot afford it, it opens the store with the booster popup queued after it. The direct overload
 * takes price and quantity from the caller and applies them directly. Both dispatch
 * PurchaseBoosterEvent and a GameItemBuyEvent through SendAnalytics.
 */
namespace UI.Callbacks
{
    using Service;
    using State;
    using Popup;
    using Analytics.Events;
    using CRM.Placement;

    public static class PurchaseBoosters
    {
        public static void BuyBooster(BoosterPopupConfig popupConfig)
        {
            string boosterName = popupConfig.booster.BoosterName;

            GameConfig.BoosterConfig config = GlobalState.Instance.Config.boosters;

            GameConfig.BoosterConfig.BoosterPurchaseInfo purchaseInfo = System.Array.Find(config.purchaseInfo,
                (x) => x.boosterName == boosterName);

            Purchasables purchasables = GlobalState.User.purchasables;

            long bought = purchasables.boosters[boosterName];

            // Any nonzero stock ends the call with no popup and no event.
            if (bought != 0)
            {
                return;
            }

            // An exact balance is enough: 100 coins against a price of 100 buys and leaves 0.
            if (purchasables.coins.quantity >= purchaseInfo.purchasePrice)
            {
                // bought is 0 here, so the stock becomes the purchase amount.
                purchasables.boosters[boosterName] = bought + purchaseInfo.purchaseAmount;
                purchasables.coins.quantity -= purchaseInfo.purchasePrice;

                GlobalState.EventService.Dispatch(new PurchaseBoosterEvent(boosterName));
                
                SendAnalytics(boosterName, purchaseInfo.purchaseAmount, purchaseInfo.purchasePrice, popupConfig.levelID, string.Empty);
            }
            else
            {
                PlacementEvent.Dispatch(BasicPlacementType.OutOfCurrency);
                
                var storePopup = new GenericPopupConfig
                {
                    Type = PopupType.DefaultStore,
                    Priority = PopupPriority.High,
                    Next = popupConfig
                };
                
                // The store goes to the auxiliary queue while the daily challenge event popup is
                // showing, otherwise to the main queue, and its Next reopens this booster popup.
                if (GlobalState.DailyChallengeService.EventPopupShowed)
                {
                    GlobalState.PopupService.EnqueueAux(storePopup);
                }
                else
                {
                    GlobalState.PopupService.Enqueue(storePopup);
                }
            }
        }

        public static void BuyBooster(string boosterName, int price, int quantity, int levelID, string analyticNameOverride = null, string bundleID = "")
        {
            var purchasables = GlobalState.User.purchasables;
            // Adds to any existing stock and subtracts the price without reading the balance, so
            // callers must confirm the user can afford it.
            purchasables.boosters[boosterName] += quantity;
            purchasables.coins.quantity -= price;
            GlobalState.EventService.Dispatch(new PurchaseBoosterEvent(boosterName));

            // A null or empty override leaves analytics with the booster name; a non-empty
            // override replaces it.
            var analyticBoosterName = !string.IsNullOrEmpty(analyticNameOverride) ? analyticNameOverride : boosterName;

            SendAnalytics(analyticBoosterName, quantity, price, levelID,bundleID);
        }

        private static void SendAnalytics(string boosterName, int quantity, int price, int levelID, string bundleID = "")
        {
            // The currency is always reported as coins, and the final argument is null.
            GlobalState.EventService.Dispatch(new GameItemBuyEvent(boosterName, "coins", price, quantity, levelID, bundleID, null));
        }
    }
}
