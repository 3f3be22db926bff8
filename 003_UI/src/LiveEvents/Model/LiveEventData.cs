/*
 * Maps keys to live event definitions, as loaded from configuration.
 */
namespace LiveEvents.Model {
    using System.Collections.Generic;

    public sealed class LiveEventData
    {
        public Dictionary<string, LiveEventDefinition> events;
    }
}
