using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Config {

	/// <summary>
	/// Configuration settings that may be overridden by a remote config call.
	/// </summary>
	public class ConfigRetriever: Service.ConfigService, Service.SharedService {

		private const string LEVEL_OVERLAY_KEY = "levelOverlays";
		private const string AB_GROUPS_KEY = "abGroups";

		private GameConfig baseConfig;
		private GameConfig overlayConfig;

		public GameConfig Config {
			get {
				bool isOverlayNull = overlayConfig == null;
				// Once UpdateConfig has created the overlay, it replaces the base settings for
				// every reader.
				return isOverlayNull ? baseConfig : overlayConfig;
			}
		}

		public void RegisterBaseConfig(GameConfig config) {
			baseConfig = config;
		}

		/// <summary>
		/// Override settings with those from the remote config.
		/// </summary>
		public void UpdateConfig() {
			try {
				// The overlay works on a clone, so the base settings stay unchanged.
				overlayConfig = UnityEngine.Object.Instantiate(baseConfig);
				var json = gs.GS.Api.Config;

				// All variables are on the top level, so the whole set is overwritten.
				JsonUtility.FromJsonOverwrite(JsonConvert.SerializeObject(json), overlayConfig);

				// JsonUtility does not fill dictionaries, so nested maps are read with Newtonsoft.
				object levelOverlays;
				if (json.TryGetValue(LEVEL_OVERLAY_KEY, out levelOverlays)) {
					overlayConfig.levelOverlays = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, object>>>(JsonConvert.SerializeObject(levelOverlays));
				}

				object abGroups;
				if (json.TryGetValue(AB_GROUPS_KEY, out abGroups)) {
					overlayConfig.abGroups = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject(abGroups));
				}
			} catch (Exception ex) {
				// Only the message is logged. Whatever was written into the overlay before the
				// failure stays in use.
				GlobalState.GetLogger(GetType()).Error(ex.Message);
			}
		}
	}
}
