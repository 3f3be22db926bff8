using PowerUps;

/// <summary>
/// A kid power-up was applied on the board; Type holds its flags.
/// </summary>
public sealed class PowerUpAppliedEvent : GameEvent
{
    public PowerUpAppliedEvent(PowerUpType type)
    {
        this.Type = type;
    }

    public PowerUpType Type { get; private set; }
}
