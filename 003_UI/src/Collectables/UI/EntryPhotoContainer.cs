/*
 * Loads a set's photo prefab by its asset name into this container. On each state update, it shows
 * the character only for collected sets and gives the background a greyscale material for surfaced
 * or completed sets.
 */
using UnityEngine;
using UnityEngine.UI;
using Collectables.Model;
using Service;

namespace Collectables.UI
{
    public class EntryPhotoContainer : MonoBehaviour
    {
        [SerializeField] Material greyscaleMaterial;

        /// <summary>
        /// Only Setup assigns this, so UpdateState must not run before Setup.
        /// </summary>
        protected EntryPhoto Photo { get; private set; }

        public void Setup(SetInfo set)
        {
            AssetService assetService = GlobalState.AssetService;
            string assetName = set.AssetName;
            GameObject entryPhotoPrefab = assetService.LoadAsset<GameObject>(assetName);
            GameObject entryPhotoGameObject = Instantiate(entryPhotoPrefab, transform, false);
            Photo = entryPhotoGameObject.GetComponent<EntryPhoto>();
            Photo.Background.gameObject.SetActive(set.State != CollectablesSetState.Locked);
        }

        public virtual void UpdateState(bool selected, CollectablesSetState state)
        {
            Photo.Character.gameObject.SetActive(state == CollectablesSetState.Collected);
            // A null material makes the image fall back to its default rendering.
            Photo.Background.material = (state == CollectablesSetState.Surfaced
                || state == CollectablesSetState.Completed) ? greyscaleMaterial : null;
        }
    }
}
