/// <summary>
/// Event with no data; WinStreakPopup handles it by unsubscribing and closing itself without its
/// fade-out.
/// </summary>
public sealed class EndGoalAnimationEvent : GameEvent { }
