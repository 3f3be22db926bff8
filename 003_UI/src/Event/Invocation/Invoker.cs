namespace Event.Invocation
{
    /// <summary>
    /// Invokers that invoke events into the framework.
    /// </summary>
    public interface Invoker
    {
        /// <summary>
        /// The target method that is being invoked.
        /// </summary>
        object Target { get; }

        /// <summary>
        /// Invoke this event to the target class.
        /// </summary>
        /// <param name="gameEvent"></param>
        void Invoke(GameEvent gameEvent);
    }
}
