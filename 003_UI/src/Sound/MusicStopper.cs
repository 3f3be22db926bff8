/*
 * Stops the background music each time this object is enabled, doing nothing if global state or
 * its sound service is absent.
 */
using UnityEngine;
using Util;

namespace Sound {
	public class MusicStopper : MonoBehaviour {
		void OnEnable() {
			if (SingletonBehaviour<GlobalState>.Instance != null && SingletonBehaviour<GlobalState>.Instance.Services.Get<Service.SoundService>() != null) {
				SingletonBehaviour<GlobalState>.Instance.Services.Get<Service.SoundService>().StopMusic();
			}
		}
	}
}
