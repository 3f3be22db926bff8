namespace UI
{
    /// <summary>
    /// Game event used to  notify other parts that a booster was purchased.
    /// </summary>
    public sealed class PurchaseBoosterEvent : GameEvent
    {
        public string Name { get; private set; }
        
        public PurchaseBoosterEvent(string name)
        {
            // Creating this event also dispatches a deactivate event for the booster buttons,
            // before the name is set.
            GlobalState.EventService.Dispatch(new DeactivateBoosterButtonsEvent());
            this.Name = name;
        }
    }
}
