/*
 * Supplies the game's settings: the built-in GameConfig until UpdateConfig has built a copy
 * overlaid with the values from GS.Api.Config, and that copy afterwards. RegisterBaseConfig must
 * run before UpdateConfig, which clones the base, writes matching top-level fields over it, then
 * decodes the levelOverlays and abGroups dictionaries separately.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using gs;
using UnityEngine;

namespace Config
{
   /* Provides access to the base configuration, overlaid with the remotely delivered configuration */
   public class ConfigRetriever : Service.ConfigService, Service.SharedService
   {
      private const string LEVEL_OVERLAY_KEY = "levelOverlays";
      private const string AB_GROUPS_KEY = "abGroups";

      private GameConfig baseConfig;
      private GameConfig overlayConfig;

      public GameConfig Config
      {
         get
         {
            bool isOverlayConfigReady = overlayConfig != null;
            return isOverlayConfigReady ? overlayConfig : baseConfig;
         }
      }

      public ConfigRetriever()
      {
      }

      public void RegisterBaseConfig(GameConfig config)
      {
         baseConfig = config;
      }

      public void UpdateConfig()
      {
         try
         {
            // The clone leaves baseConfig unchanged; because it is assigned first, an exception
            // later leaves a partly overlaid copy that Config returns.
            overlayConfig = Object.Instantiate<GameConfig>(baseConfig);
            IDictionary<string, object> apiConfig = GS.Api.Config;

            // Overwrite first-level properties
            JsonUtility.FromJsonOverwrite(JsonConvert.SerializeObject(apiConfig), overlayConfig);
            object levelOverlays;

            // Special property deserialization
            if (apiConfig.TryGetValue(LEVEL_OVERLAY_KEY, out levelOverlays))
            {
               overlayConfig.levelOverlays = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, object>>>(JsonConvert.SerializeObject(levelOverlays));
            }

            object abGroups;

            // Special property deserialization
            if (apiConfig.TryGetValue(AB_GROUPS_KEY, out abGroups))
            {
               overlayConfig.abGroups = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject(abGroups));
            }
         }
         catch (System.Exception e)
         {
            GlobalState.GetLogger(GetType()).Error(e.Message);
         }
      }
   }
}
