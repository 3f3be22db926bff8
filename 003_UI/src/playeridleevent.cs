/// <summary>
/// Carries one idle flag for listeners, set in the constructor.
/// </summary>
public sealed class PlayerIdleEvent : GameEvent {

    public bool idle;

    public PlayerIdleEvent(bool idle) {
        this.idle = idle;
    }

}
