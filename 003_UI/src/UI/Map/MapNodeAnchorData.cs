/*
 * At play time only, asynchronously loads the red button prefab for hard levels or the blue one
 * otherwise. It instantiates that button and then friendProgressPrefab as children of this anchor,
 * keeping local placement. In edit mode it does nothing.
 */
using UnityEngine;

namespace UI.Map
{
	[ExecuteInEditMode]
	public class MapNodeAnchorData : MonoBehaviour
	{
		[SerializeField] private GameObject friendProgressPrefab;
	
		public bool isHardLevel = false;
		
		public LevelType levelType;

		private string normalButton = "MapButton_blue";
		private string hardButton = "MapButton_red";
		
		private void Awake()
		{
			if (Application.isPlaying)
			{
				var buttonName = isHardLevel ? hardButton : normalButton;
				GlobalState.AssetService.LoadAssetAsync("Map/" + buttonName, (GameObject loadedPrefab) =>
				{
					Instantiate(loadedPrefab, transform, false);
					Instantiate(friendProgressPrefab, transform, false);
				});
			}
		}
	}
}
