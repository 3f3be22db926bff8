using UnityEngine;
using UnityEngine.UI;
using Service;

/// <summary>
/// Script that allows asynchronous loading of images from DLC asset bundles.
/// </summary>
[RequireComponent(typeof(Image))]
public class LoadImageFromDLC : MonoBehaviour
{
	/// <summary>
	/// The name of the sprite path in the asset bundle.
	/// </summary>
	[SerializeField]
	private string spriteAssetName;

	private void Awake()
	{		
		if (!string.IsNullOrEmpty(spriteAssetName))
		{
			var imageComponent = GetComponent<Image>();
			// Fully transparent, so nothing shows until the sprite arrives. It stays hidden if the
			// bundle is missing or the load returns null.
			imageComponent.color = new Color(0, 0, 0, 0);

			AssetService assetService = GlobalState.AssetService;

			// Make sure bundle is in DLC
			if (assetService.AssetBundleExistForImage(spriteAssetName))
			{
				assetService.LoadAssetAsync<Sprite>(spriteAssetName, (sprite) =>
				{
					// Load on dispatch returns null if asset bundle failed to load, so check for null
					if (sprite != null)
					{
						imageComponent.sprite = sprite;
						// White shows the loaded sprite in its own colours.
						imageComponent.color = Color.white;
					}
				});
			}
		}
	}
}
