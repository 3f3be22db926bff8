/*
 * Carries a bubble colour and a ParticleMutator. Both are read-only to listeners because their
 * setters are private.
 */
using UnityCore.VFX;


public sealed class PowerUpDrainEvent : GameEvent {

    public BubbleColor Color { get; private set; }
    public ParticleMutator ParticleMutator { get; private set; }


    public PowerUpDrainEvent(BubbleColor color, ParticleMutator particleMutator) {
        Color = color;
        ParticleMutator = particleMutator;
    }

}
