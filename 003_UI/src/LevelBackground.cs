using UnityEngine;
using Service;
using UI.Map;

/// <summary>
/// Script that handles the setting of the background images for game levels.
/// </summary>
public class LevelBackground : MonoBehaviour
{
	/// <summary>
	/// The background image renderer.
	/// </summary>
	[SerializeField]
	private SpriteRenderer background;

	/// <summary>
	/// Sets the background.
	/// </summary>
	/// <param name="levelDataBackground">Background path for assets, if any.</param>
	/// <param name="levelNum">Level number.</param>
	public void SetBackground(string levelDataBackground, int levelNum)
	{
		// Priority is the level data path, then the daily challenge, then the VIP world, then the
		// level's world. A level data path that fails IsValidPath falls back to the level's world.
		string path;

		if (!string.IsNullOrEmpty(levelDataBackground))
		{
			path = levelDataBackground;
			if (!GlobalState.AssetService.IsValidPath(string.Format("{0}{1}", path, "background")))
			{
				Debug.LogWarning(string.Format("Level background {0} for level {1} is invalid", path, levelNum));
				path = MakeDefaultBasePath(levelNum);
			}
		}
		else if (GlobalState.DailyChallengeService.IsPlayingDailyChallenge)
		{
			path = GlobalState.DailyChallengeService.LevelBackgroundAssetPath();
		}
		else if (GlobalState.Instance.CurrentGameSection == GameSection.Vip)
		{
			path = MakeDefaultWorldPath(GlobalState.VIPService.GetWorld);
		}
		else
		{
			path = MakeDefaultBasePath(levelNum);
		}

		// Paths are prefixes, so world 3 loads "world_3_background".
		LoadSprite(background, string.Format("{0}{1}", path, "background"));
	}

	/// <summary>
	/// Loads the a sprite from the DLC to a sprite renderer
	/// </summary>
	/// <param name="renderer">Renderer to load sprite into.</param>
	/// <param name="path">Path of sprite in asset bundle.</param>
	private static void LoadSprite(SpriteRenderer renderer, string path)
	{
		AssetService assetService = GlobalState.AssetService;

		// A load that throws or returns null leaves the current sprite unchanged.
		try
		{
			assetService.LoadAssetAsync<Sprite>(path, (sprite) =>
			{
				// Load on dispatch returns null if asset bundle failed to load, so check for null
				if (sprite != null)
				{
					renderer.sprite = sprite;
				}
			});
		}
		catch (System.Exception)
		{
		}
	}

	private static string MakeDefaultBasePath(int levelNumber)
	{
		return MakeDefaultWorldPath(MapUtil.WorldForLevel(levelNumber));
	}

	private static string MakeDefaultWorldPath(int worldNumber)
	{
		// For example, world 3 gives "world_3_".
		return string.Format("world_{0}_", worldNumber);
	}
}
