using Analytics.Events;
using Model;
using UI.Popup;
using UnityEngine;

/**
 * The central class for loading levels, from everywhere in the game.
 */
public static class EnterLevelHelper
{
    /**Wrapper. Loads the players maxLevel. */
    public static void GoToMaxLevel()
    {
        // Both max-level entry points make the same call.
        GoToLevel((int)GlobalState.User.maxLevel, (LevelType)(int)GlobalState.User.maxLevelType);
    }

    public static void GoToMaxLevelInFront()
    {
        GoToLevel((int)GlobalState.User.maxLevel, (LevelType)(int)GlobalState.User.maxLevelType);
    }

    /**Wrapper. A specific level can be loaded. */
    public static void GoToLevel(int levelNumber, LevelType levelType, int stage = 0, PopupType popupType = PopupType.None)
    {
        // Builds the asset name from the level number, e.g. level 12 gives "Level_12".
        var assetName = $"Level_{levelNumber}";
        GoToLevel(levelNumber, levelType, assetName, stage, popupType);
    }

    /**The general method to jump in a specific level. */
    public static void GoToLevel(int levelNumber, LevelType levelType, string assetName, int stage = 0, PopupType popupType = PopupType.None)
    {
        // Do heart check here -> A state may go directly to a level without using this.
        if (GlobalState.User.purchasables.hearts.quantity > 0 || GlobalState.User.purchasables.hearts.UnlimitedLives)
        {
            // Load the levels name. In most cases the name is pre calculated.
            TextAsset levelData = GlobalState.AssetService.LoadAsset<TextAsset>(assetName);
            // Scene data is set before parsing. Parsing reads levelData.text and needs the asset
            // to have loaded.
            SetSceneDataForLevel(levelNumber, levelType, levelData);
            if (levelData == null)
            {
                return;
            }
            LevelData parsedData = LevelData.FromJSON(levelNumber, levelData.text);

            // The standard level popup
            GlobalState.PopupService.EnqueueInFrontIfNotExist(new PreLevelPopupConfig()
            {
                Type = popupType == PopupType.None ? PreLevelPopup.GetPopupTypeForLevelType(levelType) : popupType,
                level = levelNumber,
                nextScene = PreLevelPopup.GetSceneForLevelType(levelType),
                stage = stage,
                stars = GlobalState.User.levels[levelNumber].stars,
                closeActions = new System.Collections.Generic.List<System.Action>()
                {
                    GlobalState.SceneService.Reset,
                },
                isHardLevel = parsedData.IsHardLevel
            });

            LogHelper.LogCurrentLevel(levelNumber, parsedData.GUID);

        }
        else
        {
            PopupHelper.Enqueue(PopupType.OutOfHearts);
        }
    }

    private static void SetSceneDataForLevel(int level, LevelType levelType, TextAsset levelData)
    {
        Service.SceneService SceneService = GlobalState.SceneService;
        // With no asset, NextLevelData keeps its earlier value while the other fields still
        // change.
        if (levelData != null)
        {
            SceneService.NextLevelData = levelData.text;
        }
        SceneService.NextLevelType = levelType;
        SceneService.LevelNumber = level;
        SceneService.ReturnScene = "Scenes/Map";
        SceneService.MapLevel = level;
    }
}
