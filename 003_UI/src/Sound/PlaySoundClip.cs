using System;
using UnityEngine;

namespace Sound
{
    /// <summary>
    /// A sound clip set in the inspector, played through the sound manager with its category.
    /// </summary>
    [Serializable]
    public sealed class PlaySoundClip
    {
        [SerializeField]
        private AudioClip clip;

        [SerializeField]
        private SoundCategory category = SoundCategory.General;

        public void Play()
        {
            PlaySoundEvent.Dispatch(this.clip, this.category);
        }
    }
}
