// Stand-in for the game's backend client (gs): the details of one real-money purchase for analytics.
using System.Collections.Generic;

namespace gs.analytics
{
    public class MTXTrackingData
    {
        public MTXTrackingData(string sku)
        {
            this.Sku = sku;
        }

        public string Sku { get; private set; }
        public Dictionary<string, object> ProductDetails { get; set; }
        public string ResponseCode { get; set; }
        public string StoreTransactionId { get; set; }
        public string MarketId { get; set; }
        public string LoccurrVal { get; set; }
        public string LoccurrCd { get; set; }
        public string LoccountryCd { get; set; }

        public IDictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                { "sku", this.Sku },
                { "product_details", this.ProductDetails },
                { "response_code", this.ResponseCode },
                { "store_transaction_id", this.StoreTransactionId },
                { "market_id", this.MarketId },
                { "loccurr_val", this.LoccurrVal },
                { "loccurr_cd", this.LoccurrCd },
                { "loccountry_cd", this.LoccountryCd }
            };
        }
    }
}
