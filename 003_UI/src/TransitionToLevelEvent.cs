/// <summary>
/// Has an explicit parameterless constructor and no data; GameEventResponder maps it to
/// onTransitionToLevel.
/// </summary>
public sealed class TransitionToLevelEvent : GameEvent {

    public TransitionToLevelEvent() {
    }

}
