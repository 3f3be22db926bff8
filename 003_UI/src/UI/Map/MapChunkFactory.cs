/*
 * Builds map chunk objects from MapChunkDefinitions and shares one lazily loaded factory.
 * GetFactory passes the cached instance to the callback at once, or loads it asynchronously from
 * Factories/MapChunkFactory, caches it, then calls back. CreateByType announces vertical chunks
 * and instantiates the prefab, or synchronously loads MapChunks/ plus the asset name. It then
 * initialises the chunk's MapWorld with its definition.
 */
using Util;
using UnityEngine;
using System.Collections.Generic;

namespace UI.Map {

    public class MapChunkFactory : ScriptableFactory<int, MapChunkDefinition> {
    	
    	private const string FACTORY_NAME = "MapChunkFactory";

    	private static MapChunkFactory factoryInstance;
    
    	/// <summary>
    	/// Until the first load completes, each call starts its own load, and each load overwrites
    	/// the cached instance when it finishes.
    	/// </summary>
    	public static void GetFactory(System.Action<MapChunkFactory> callback) {

    		if (factoryInstance != null) {
    			callback.Invoke(factoryInstance);
    		}
    		else {
	    		var factoryPath = "Factories/" + FACTORY_NAME;
	    		GlobalState.AssetService.LoadAssetAsync<MapChunkFactory>(factoryPath, factory => {
					factoryInstance = factory;
					callback.Invoke(factory);
	    		});
    		}
    	}

        public IEnumerable<MapChunkDefinition> Definitions {
            get { return definitions; }
        }

    	public override GameObject CreateByType(int type) {

    		var definition = GetDefinitionByType(type);
			if (definition.IsVertical) {
				GlobalState.EventService.Dispatch(new VerticalMapEvent());
            }

            GameObject instance = null;
			if (definition.Prefab != null) {
				instance = Object.Instantiate(definition.Prefab);
			}
    		else {
    			var prefab = GlobalState.AssetService.LoadAsset<GameObject>(
    				"MapChunks/" + definition.AssetName);
				instance = Object.Instantiate(prefab);
    		}

    		// The chunk's root must carry a MapWorld component, which receives the definition
    		// before the instance is returned.
    		var mapWorld = instance.GetComponent<MapWorld>();
    		mapWorld.Initialize(definition);
    		return instance;
    	}
    }
}
