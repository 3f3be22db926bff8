/*
 * Stops the current music each time this object is enabled, and does nothing when the global state
 * or its sound service is not available.
 */
using UnityEngine;
using Util;

namespace Sound
{
    public class MusicStopper : MonoBehaviour
    {
        void OnEnable()
        {
            if (SingletonBehaviour<GlobalState>.Instance != null && SingletonBehaviour<GlobalState>.Instance.Services.Get<Service.SoundService>() != null)
            {
                SingletonBehaviour<GlobalState>.Instance.Services.Get<Service.SoundService>().StopMusic();
            }
        }
    }
}
