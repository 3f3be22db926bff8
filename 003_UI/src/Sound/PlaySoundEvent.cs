/*
 * Carries a sound request through the event service, using event objects taken from its pool and
 * sent back through DispatchPooled.
 */
using UnityEngine;

namespace Sound
{
    public sealed class PlaySoundEvent : GameEvent
    {
        public SoundDefinition definition;
        public AudioClip clip;
        public SoundCategory category;
        public float repeatDelay;
        public int maxSimultaneous;

        /// <summary>
        /// Sets only definition on the pooled event; clip, category, delay and limit are left as
        /// the pool returns them.
        /// </summary>
        public static void Dispatch(SoundDefinition definition)
        {
            var gameEvent = GlobalState.EventService.GetPooledEvent<PlaySoundEvent>();
            gameEvent.definition = definition;
            GlobalState.EventService.DispatchPooled(gameEvent);
        }

        public static void Dispatch(AudioClip clip, SoundCategory category = SoundCategory.General, float repeatDelay = 0, int maxSimultaneous = 5)
        {
            var gameEvent = GlobalState.EventService.GetPooledEvent<PlaySoundEvent>();
            // definition is cleared so that this event carries only the clip-based fields.
            gameEvent.definition = null;
            gameEvent.clip = clip;
            gameEvent.category = category;
            gameEvent.repeatDelay = repeatDelay;
            gameEvent.maxSimultaneous = maxSimultaneous;
            GlobalState.EventService.DispatchPooled(gameEvent);
        }
    }
}
