/// <summary>
/// Keeps the power-up colour in a private field behind a get-only property, so listeners cannot
/// change it.
/// </summary>
public class PowerUpReturnedEvent : GameEvent {

    private BubbleColor powerUpColor;

    public PowerUpReturnedEvent(BubbleColor powerUpColor) {
        this.powerUpColor = powerUpColor;
    }

    public BubbleColor PowerUpColor {
        get { return powerUpColor; }
    }
}
