// Stand-in for the Storekit billing plugin's C# layer (beside the plugin interfaces this tree holds); its native side is stubs/Sdks/Storekit.
namespace Velvovik.Storekit.api
{
    /// <summary>
    /// Why an operation of the store failed, with the store's own message.
    /// </summary>
    public class StorekitFailure
    {
        public StorekitFailure(StorekitFailureReason reason, string debugMessage)
        {
            this.Reason = reason;
            this.DebugMessage = debugMessage;
        }

        public StorekitFailureReason Reason { get; private set; }

        public string DebugMessage { get; private set; }
    }
}
