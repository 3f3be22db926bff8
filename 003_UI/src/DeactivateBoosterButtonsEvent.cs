/// <summary>
/// Event that keeps booster buttons non-interactable when input is unblocked.
/// </summary>
public sealed class DeactivateBoosterButtonsEvent : GameEvent {

}
