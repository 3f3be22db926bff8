using System;

using gs.crm;

namespace CRM
{
    /// <summary>
    /// A member of the CRM system that handles an individual event.
    /// </summary>
    public interface CRMEventHandler : IDisposable
    {
        /// <summary>
        /// The handler passes itself, so one listener can serve and unsubscribe from many handlers.
        /// </summary>
        event Action<CRMEventHandler> OnComplete;
        /// <summary>
        /// The second argument is a string supplied by the raising handler, alongside the handler
        /// itself.
        /// </summary>
        event Action<CRMEventHandler, string> OnTrigger;

        string EventType { get; }

        string EventTrigger { get; set; }

        /// <summary>
        /// Initialize the CRM event, when constructed.
        /// </summary>
        /// <param name="currentEvent"></param>
        void Initialize(CustomerRelationshipEvent currentEvent);
    }
}
