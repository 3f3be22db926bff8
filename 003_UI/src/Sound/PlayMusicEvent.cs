/*
 * Carries a music request, either a MusicDefinition or a clip with a loop flag; each constructor
 * sets only its own fields.
 */
using UnityEngine;

namespace Sound
{
    public sealed class PlayMusicEvent : GameEvent
    {
        public MusicDefinition definition;
        public AudioClip clip;
        public bool loop;

        public PlayMusicEvent(AudioClip clip, bool loop)
        {
            this.clip = clip;
            this.loop = loop;
        }

        public PlayMusicEvent(MusicDefinition definition)
        {
            this.definition = definition;
        }
    }
}
