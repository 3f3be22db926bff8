/// <summary>
/// Carries the power-up colour; listeners can read it, but only the constructor sets it.
/// </summary>
public class PowerUpFillEvent : GameEvent {

    public BubbleColor PowerUpColor { get; private set; }

    public PowerUpFillEvent(BubbleColor powerUpColor) {
        PowerUpColor = powerUpColor;
    }
}
