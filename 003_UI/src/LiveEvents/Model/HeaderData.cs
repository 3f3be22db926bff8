/*
 * Holds the popup header keys for complete, failed and in-progress states.
 */
namespace LiveEvents.Model {
    using System;

    [Serializable]
    public sealed class HeaderData
    {
        public string complete;

        public string fail;

        public string progress;
    }
}
