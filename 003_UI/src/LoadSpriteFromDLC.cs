using UnityEngine;
using Service;

/// <summary>
/// Script that allows asynchronous loading of sprite renderers from DLC asset bundles.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class LoadSpriteFromDLC : MonoBehaviour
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
			var sRenderer = GetComponent<SpriteRenderer>();
			// Starts invisible and stays invisible when the bundle is missing or the loaded sprite
			// is null.
			sRenderer.color = new Color(0, 0, 0, 0);

			AssetService assetService = GlobalState.AssetService;

			// Make sure bundle is in DLC
			if (assetService.AssetBundleExistForImage(spriteAssetName))
			{
				assetService.LoadAssetAsync<Sprite>(spriteAssetName, (sprite) =>
				{
					// Load on dispatch returns null if asset bundle failed to load, so check for null
					if (sprite != null)
					{
						sRenderer.sprite = sprite;
						// White shows the loaded sprite untinted.
						sRenderer.color = Color.white;
					}
				});
			}
		}
	}
}
