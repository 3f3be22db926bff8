/// <summary>
/// Carries a previous star count in oldStars, a public field the sender fills in.
/// </summary>
public class AnimateStarsOnMapNodeEvent : GameEvent {

    public long oldStars;
}
