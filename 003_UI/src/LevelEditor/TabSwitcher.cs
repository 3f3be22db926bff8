using Caldevan;
using UnityEngine;

namespace LevelEditor {
	public class TabSwitcher : MonoBehaviour {
		
		[SerializeField]
		Transform tabContainer;

		//--------------------------------------------------------------------------------------------------------------

		public void Start() {
			// Deferred one frame. The first tab is taken from the children of tabContainer,
			// the same children that SwitchTab toggles.
			Util.FrameUtil.OnNextFrame(()=>
				{
					var firstTab = tabContainer.childCount > 0 ? tabContainer.GetChild(0) : null;
					if (firstTab != null)
						SwitchTab(firstTab.gameObject);
				});
		}
		
		//--------------------------------------------------------------------------------------------------------------

		public void SwitchTab(GameObject activeTab) {
			// Exactly one tab stays active. If activeTab is not a child of tabContainer, all tabs
			// end up inactive.
			foreach (Transform tab in tabContainer)
				tab.gameObject.SetActive(tab.gameObject == activeTab);
		}
	}
}
