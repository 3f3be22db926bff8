/*
 * Static store helpers. They resolve an SKU in the store config, patch CRM SKUs in the shared
 * global config in place, and queue high-priority loading and generic popups.
 */
using static GameConfig;
using Service;
using UI.Popup;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Store
{
    public static class StoreHelper
    {
        private static string CRM_SALE_SKUS = "crmsaleskus";
        private static string CRM_STARTER_SKUS = "crmstarterskus";

        /// <summary>
        /// With EnableV2 set, the entry named "default" is skipped, and otherwise the entry named
        /// "defaultv2" is skipped. The SKUs of the remaining entries are searched in order. The
        /// first match is returned, and First throws InvalidOperationException if none matches.
        /// </summary>
        public static StoreConfig.StoreItem FindStoreItem(StoreConfig config, string sku)
        {
            StoreConfig.StoreEntry[] stores;
            if (config.EnableV2)
            {
                stores = config.entries.Where(i => i.storeName != "default").ToArray();
            }
            else
            {
                stores = config.entries.Where(i => i.storeName != "defaultv2").ToArray();
            }
            return stores.SelectMany(i => i.skus).First(item => item.sku == sku);
        }

        /// <summary>
        /// Only entries named crmsaleskus or crmstarterskus are searched. A null bundleItems leaves
        /// the bundled items as they are, and coins of -1 leaves the coin count as it is. The
        /// method returns after the first matching SKU, so a duplicate in a later entry is not
        /// touched. When nothing matches, nothing changes.
        /// </summary>
        public static void SetBundledItemsInCRMSku(List<StoreConfig.BundledItem> bundleItems, int coins, string sku)
        {
            StoreConfig.StoreEntry[] stores =  Util.SingletonBehaviour<GlobalState>.Instance.Config.stores.entries;
            foreach (StoreConfig.StoreEntry _store in stores)
            {
                if (_store.storeName == CRM_SALE_SKUS || _store.storeName == CRM_STARTER_SKUS)
                {
                    for (int i = 0; i < _store.skus.Count(); i++)
                    {
                        if (_store.skus[i].sku == sku)
                        {
                            if(bundleItems != null)
                            {
                                // ToArray copies the list, so later changes to the caller's list
                                // do not reach the config.
                                _store.skus[i].bundledItems = bundleItems.ToArray();
                            }
                            if(coins != -1)
                            {
                                _store.skus[i].coins = coins;
                            }
                            return;
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Passing an empty key means no header image is loaded.
        /// </summary>
        public static void ShowGenericPopup(string title, string mainText)
        {
            ShowGenericPopup(title, mainText, string.Empty);
        }

        public static void ShowLoadingPopup()
        {
            var popup = new GenericPopupConfig
            {
                IgnoreBackKey = true,
                Priority = PopupPriority.High,
                Type = PopupType.GenericLoading
            };

            // The queueing call is chosen by whether the daily challenge event popup has been
            // shown; ShowGenericPopup makes the same choice.
            if (GlobalState.DailyChallengeService.EventPopupShowed)
            {
                GlobalState.PopupService.EnqueueInFrontAuxAndClose(popup);
            }
            else
            {
                GlobalState.PopupService.EnqueueInFront(popup);
            }
        }

        public static void ShowGenericPopup(string title, string mainText, string imageKeyName)
        {
            var Asset = GlobalState.AssetService;
            // A null or empty key gives a null header sprite instead of an asset lookup.
            var sprite = !string.IsNullOrEmpty(imageKeyName)
               ? Asset.LoadAsset<UnityEngine.Sprite>(imageKeyName)
               : null;
            var popup = new GenericPopupConfig
            {
                title = title,
                mainText = mainText,
                headerImageSprite = sprite,
                Priority = PopupPriority.High,
                Type = PopupType.Generic
            };

            if (GlobalState.DailyChallengeService.EventPopupShowed)
            {
                GlobalState.PopupService.EnqueueInFrontAuxAndClose(popup);
            }
            else
            {
                GlobalState.PopupService.EnqueueInFront(popup);
            }
        }
    }
}
