/*
 * In play mode only, Awake spawns one map button as a child of this anchor and hands it the
 * optional birds object. The button later parses this anchor's GameObject name as an integer, so
 * anchors must be named with numbers.
 */
using LiveEvents.Events;
using UnityEngine;
using UI.Map;
using Analytics;
using Analytics.Events;
using UI.Popup;
using LiveEvents;
using LiveEvents.Model;

namespace SideContent.UI.Map
{
	/// <summary>
	/// Instantiates buttons on the main storymap.
	/// </summary>
	public class SideContentButtonAnchor : MonoBehaviour
	{        
        [SerializeField]
        private GameObject buttonPrefab;
        [SerializeField]
        private GameObject levelWinBirds;
        
		private void Awake()
        {
            if (Application.isPlaying && buttonPrefab != null)
            {
                GameObject button = Instantiate(buttonPrefab, transform, false);
                if (levelWinBirds != null)
                {
                    button.GetComponent<SideContentMapButton>().SetBirds(levelWinBirds);
                }
            }
		}
	}
}
