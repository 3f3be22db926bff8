/*
 * At runtime it spawns the map button prefab under this anchor and gives it the win birds.
 * SideContentMapButton later reads this anchor's GameObject name as its step number.
 */
using UI.Map;
using UnityEngine;

namespace SideContent.UI.Map {

    public class SideContentButtonAnchor : MonoBehaviour {

        [SerializeField] private GameObject buttonPrefab;
        [SerializeField] private GameObject levelWinBirds;

        private void Awake() {
            if(Application.isPlaying && buttonPrefab != null) {
                GameObject go = Instantiate<GameObject>(buttonPrefab, transform ,false);

                if(levelWinBirds != null) {
                    go.GetComponent<SideContentMapButton>().SetBirds(levelWinBirds);
                }
            }
        }
    }
}
