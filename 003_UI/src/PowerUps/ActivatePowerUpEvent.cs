/*
 * Same shape as ActivateObstaclePowerUpEvent, a colour plus a combo definition, but a separate
 * type, so handlers subscribe to each independently.
 */
namespace PowerUps {
    
    public sealed class ActivatePowerUpEvent : GameEvent {

        public BubbleColor color;
        public PowerUpComboDefinition definition;

        public ActivatePowerUpEvent(BubbleColor color, PowerUpComboDefinition definition) {

            this.color = color;
            this.definition = definition;
        }

    }

}
