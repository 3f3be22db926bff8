/*
 * Base for store analytics that report purchases to MTX tracking, catching and logging any
 * exception with the SKU so tracking errors never propagate to the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using gs.analytics;
using Store.Payment;
using gs;

namespace Store.Analytics {
    public abstract class AbstractStoreAnalytics {
        private const string EXCEPTION_MESSAGE = "MTX tracking threw exception {0} on sku {1}.";
        protected abstract void TrackPayment(IPaymentProcessor processor);

        public void Track(IPaymentProcessor processor, string sku) {
            try {
                TrackPayment(processor);
            } catch (System.Exception ex) {
                Debug.LogWarningFormat(EXCEPTION_MESSAGE, ex, sku);
            }
        }

        /// <summary>
        /// Copies the store response dictionary into tracking data. product_details is optional,
        /// but the six other keys must be present as strings. Otherwise a KeyNotFoundException or
        /// InvalidCastException is caught and logged as a warning, and nothing is tracked.
        /// </summary>
        protected void TrackMTXWithData(Dictionary<string, object> values, string sku) {
            try {
                var data = new gs.analytics.MTXTrackingData(sku);
                if(values.ContainsKey("product_details")) {
                    data.ProductDetails = gs.data.Data.Get<Dictionary<string, object>>(values, "product_details");
                }
                data.ResponseCode = (string)values["response_code"];
                data.StoreTransactionId = (string)values["store_transaction_id"];
                data.MarketId = (string)values["market_id"];
                data.LoccurrVal = (string)values["loccurr_val"];
                data.LoccurrCd = (string)values["loccurr_cd"];
                data.LoccountryCd = (string)values["loccountry_cd"];

                var analytics = gs.GS.Api.Analytics;
                analytics.TrackMTX(data, null);
            } catch (System.Exception ex) {
                Debug.LogWarningFormat(EXCEPTION_MESSAGE, ex, sku);
            }
        }
    }
}
