/*
 * Checks asset names against the asset service: each must have an asset bundle and must start an
 * async sprite load without throwing. The first failure stops the loop and returns false, and an
 * empty list returns true.
 */
using UnityEngine;
using Service;

/// <summary>
/// Helper methods to deal with downloaded (DLC) assets.
/// </summary>
public class DLCAssetsHelper
{
	public static bool VerifyDownloadedAssets(string[] assetsToVerify)
	{
		AssetService assetService = GlobalState.AssetService;
		bool areAssetsCorrect = true;

		foreach (string assetName in assetsToVerify)
		{
			if (assetService.AssetBundleExistForImage(assetName))
			{
				try
				{
					assetService.LoadAssetAsync<Sprite>(assetName, (sprite) => {});
				}
				catch (System.Exception)
				{
					areAssetsCorrect = false;
					break;
				}
			}
			else
			{
				areAssetsCorrect = false;
				break;
			}
		}

		return areAssetsCorrect;
	}
}
