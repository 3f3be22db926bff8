using PowerUps;

namespace FTUE {

    /// <summary>
    /// A full power-up meter was tapped and its power-up set off.
    /// </summary>
    public sealed class PowerUpUsedEvent : GameEvent {

        public PowerUpType type;

        public PowerUpUsedEvent(PowerUpType type) {
            this.type = type;
        }
    }
}
