/// <summary>
/// Carries a level number as a readonly int fixed when the event is constructed.
/// </summary>
public class PreLevelLoadedEvent : GameEvent {

    public readonly int number;

    public PreLevelLoadedEvent(int number) {
        this.number = number;
    }

}
