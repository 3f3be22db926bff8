/*
 * Carries a bubble colour and the PowerUpComboDefinition for an obstacle power-up activation. Both
 * are public fields that listeners can still overwrite.
 */
namespace PowerUps {
    
    public sealed class ActivateObstaclePowerUpEvent : GameEvent {

        public BubbleColor color;
        public PowerUpComboDefinition definition;

        public ActivateObstaclePowerUpEvent(BubbleColor color, PowerUpComboDefinition definition) {

            this.color = color;
            this.definition = definition;
        }

    }

}
