/*
 * Creates popup instances wrapped in a Future, because a popup may need an asynchronous asset
 * load. The shared factory is cached after its first asynchronous load from
 * Factories/PopupFactory, and later GetFactory calls receive it immediately. CreateByType resolves
 * at once when the definition has a prefab, and otherwise once Popups/ plus the asset name loads.
 */
using System;

using Util;
using UnityEngine;

namespace UI.Popup {

	public class PopupFactory : DefinitionObjectBuilder<PopupType, PopupDefinition, Future<GameObject>> {

    	private const string FACTORY_NAME = "PopupFactory";

    	private static PopupFactory factoryInstance;

        public static void GetFactory(Action<PopupFactory> callback) {

    		if (factoryInstance != null) {
    			callback.Invoke(factoryInstance);
    		}
    		else {
	    		var factoryPath = "Factories/" + FACTORY_NAME;
	    		GlobalState.AssetService.LoadAssetAsync<PopupFactory>(factoryPath, 
	    			    (factory) => {
					factoryInstance = factory;
					callback.Invoke(factory);
	    		});
    		}
        }

        public override Future<GameObject> CreateByType(PopupType type) {

			var definition = GetDefinitionByType(type);
            var result = new Future<GameObject>();
            if (definition.Prefab != null) {
                result.Value = UnityEngine.Object.Instantiate(definition.Prefab);
            }
            else {
                // The Future may be returned before this callback sets its value, so callers must
                // wait on it rather than read it right away.
                GlobalState.AssetService.LoadAssetAsync<GameObject>("Popups/" + definition.AssetName, asset => {
                    result.Value = UnityEngine.Object.Instantiate(asset);
                });
            }
            return result;
        }

        /// <summary>
        /// Supplies each definition's Type as the key used by GetDefinitionByType.
        /// </summary>
        protected override PopupType GetKeyForDefinition(PopupDefinition definition) {
            return definition.Type;
        }
    }
}
