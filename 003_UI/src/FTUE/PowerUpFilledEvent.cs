/*
 * Records which power-up type was filled and whether the fill came from a purchase, both set once
 * in the constructor.
 */
using PowerUps;


namespace FTUE {

    public sealed class PowerUpFilledEvent : GameEvent {

        public PowerUpType type;
        public bool fromPurchase;

        public PowerUpFilledEvent(PowerUpType type, bool fromPurchase) {
            this.type = type;
            this.fromPurchase = fromPurchase;
        }
    }

}
