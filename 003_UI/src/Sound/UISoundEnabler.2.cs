/*
 * On Start, hooks the "UIClick" sound onto every Button and Toggle under this object, inactive
 * ones included; toggles play it on every value change, on or off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sound
{
    public sealed class UISoundEnabler : MonoBehaviour
    {
        public void Start()
        {
            foreach (var button in GetComponentsInChildren<Button>(true))
            {
                button.onClick.AddListener(PlayUISound);
            }

            foreach (var toggle in GetComponentsInChildren<Toggle>(true))
            {
                toggle.onValueChanged.AddListener((b) => PlayUISound());
            }
        }

        public void PlayUISound()
        {
            PlaySoundEvent.Dispatch(GlobalState.AssetService.LoadAsset<SoundDefinition>("UIClick"));
        }
    }
}
