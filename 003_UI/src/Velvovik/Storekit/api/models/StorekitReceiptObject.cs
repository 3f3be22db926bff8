// Stand-in for the Storekit billing plugin's C# layer (beside the plugin interfaces this tree holds); its native side is stubs/Sdks/Storekit.
using System;

namespace Velvovik.Storekit.api.models
{
    /// <summary>
    /// The store's signed receipt as parsed from the receipt JSON.
    /// </summary>
    [Serializable]
    public class StorekitReceiptObject
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }
}
