/*
 * Loads the set's photo prefab by asset name under this transform and then maps set state onto it.
 * The background is hidden for locked sets, the character is shown only once the set is collected,
 * and the background is greyscale while the set is surfaced or completed. Setup must run before
 * UpdateState, which reads Photo.
 */
using Collectables.Model;
using UnityEngine;
using UnityEngine.UI;
using Service;


namespace Collectables.UI {
	
	public class EntryPhotoContainer : MonoBehaviour {

		[SerializeField] private Material greyscaleMaterial;
		protected EntryPhoto Photo { get; private set; }


		public void Setup(SetInfo set) {
			string assetName = set.AssetName;
			AssetService assetService = GlobalState.AssetService;
			GameObject photoAsset = assetService.LoadAsset<GameObject>(assetName);
			GameObject photoElement = Instantiate(photoAsset, transform, false);
			Photo = photoElement.GetComponent<EntryPhoto>();
			Photo.Background.gameObject.SetActive(set.State != CollectablesSetState.Locked);
		}

		public virtual void UpdateState(bool selected, CollectablesSetState state) {
			Photo.Character.gameObject.SetActive(state == CollectablesSetState.Collected);
			// A null material makes the image use its default material again.
			Photo.Background.material = state == CollectablesSetState.Surfaced || state == CollectablesSetState.Completed ? greyscaleMaterial : null;
		}
	}
}
