/*
 * Base for JSON event definitions; Json.NET fills EventName from the event_name key through the
 * private setter.
 */
using Newtonsoft.Json;

namespace Event.Dynamic
{
    public abstract class BaseEventDefinition
    {
        [JsonProperty("event_name")]
        public string EventName { get; private set; }
    }
}
