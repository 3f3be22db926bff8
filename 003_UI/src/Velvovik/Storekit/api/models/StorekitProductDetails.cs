// Stand-in for the Storekit billing plugin's C# layer (beside the plugin interfaces this tree holds); its native side is stubs/Sdks/Storekit.
using System.Collections.Generic;

namespace Velvovik.Storekit.api.models
{
    /// <summary>
    /// What the game tells the store about a purchase: the player's level, where it was bought,
    /// an offer ID and the items granted.
    /// </summary>
    public class StorekitProductDetails
    {
        public StorekitProductDetails(string level, string placement, string offerId, List<StorekitItemDetails> items)
        {
            this.Level = level;
            this.Placement = placement;
            this.OfferId = offerId;
            this.Items = items;
        }

        public string Level { get; private set; }

        public string Placement { get; private set; }

        public string OfferId { get; private set; }

        public List<StorekitItemDetails> Items { get; private set; }
    }
}
