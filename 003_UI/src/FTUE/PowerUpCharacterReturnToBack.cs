/*
 * Empty event that GameEventResponder maps to its onPowerUpCharacterReturnToBack callback.
 */
namespace FTUE {

    public sealed class PowerUpCharacterReturnToBack : GameEvent {

    }

}
