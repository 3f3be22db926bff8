/*
 * Base for store purchase tracking. Any tracking error is logged as a warning with the SKU instead
 * of reaching the caller. Track runs the subclass's TrackPayment inside that guard.
 * TrackMTXWithData copies a response dictionary into MTX tracking data and sends it through the gs
 * analytics API.
 */
using UnityEngine;

namespace Store.Analytics
{
    public abstract class AbstractStoreAnalytics
    {
        private const string EXCEPTION_MESSAGE = "MTX tracking threw exception {0} on sku {1}.";

        protected abstract void TrackPayment(Payment.IPaymentProcessor processor);

        public void Track(Payment.IPaymentProcessor processor, string sku)
        {
            try
            {
                TrackPayment(processor);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogWarningFormat(EXCEPTION_MESSAGE, e, sku);
            }
        }

        protected void TrackMTXWithData(System.Collections.Generic.Dictionary<string, object> values, string sku)
        {
            try
            {
                gs.analytics.MTXTrackingData data = new gs.analytics.MTXTrackingData(sku);
                // product_details is optional, but the six keys below must all be present and hold
                // strings. A missing key or another type throws; the warning is then logged and
                // nothing is sent.
                if (values.ContainsKey("product_details"))
                {
                    data.ProductDetails = gs.data.Data.Get<System.Collections.Generic.Dictionary<string, object>>(values, "product_details");
                }
                data.ResponseCode = (string)values["response_code"];
                data.StoreTransactionId = (string)values["store_transaction_id"];
                data.MarketId = (string)values["market_id"];
                data.LoccurrVal = (string)values["loccurr_val"];
                data.LoccurrCd = (string)values["loccurr_cd"];
                data.LoccountryCd = (string)values["loccountry_cd"];
                gs.analytics.Analytics analytics = gs.GS.Api.Analytics;
                analytics.TrackMTX(data, null);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogWarningFormat(EXCEPTION_MESSAGE, e, sku);
            }
        }
    }
}
