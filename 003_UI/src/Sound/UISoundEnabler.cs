/*
 * Adds a click sound to every Button and Toggle under this object, including inactive ones, that
 * exists when Start runs. Toggles play it on both on and off, and each play loads the UIClick
 * sound definition and dispatches it.
 */
using UnityEngine;
using Util;
using UnityEngine.UI;

namespace Sound {
	public sealed class UISoundEnabler : MonoBehaviour {

		public void Start() {
			Button[] btns = GetComponentsInChildren<Button>(true);
			for(int i = 0; i < btns.Length; i++) {
				btns[i].onClick.AddListener(PlayUISound);
			}

			Toggle[] tgls = GetComponentsInChildren<Toggle>(true);
			for(int i = 0; i < tgls.Length; i++) {
				tgls[i].onValueChanged.AddListener((bool b)=> {
					PlayUISound();
				});
			}
		}

		public void PlayUISound() {
			PlaySoundEvent.Dispatch(GlobalState.AssetService.LoadAsset<SoundDefinition>("UIClick"));
		}
	}
}
