/*
 * Loads a configured list of asset bundles through the global AssetService, either on Awake or
 * when LoadBundles is called. It can also unload the same list when the object is destroyed.
 * Loading runs in a coroutine that checks each frame until the GlobalState singleton exists. It
 * then picks the synchronous or asynchronous load once and calls it for each bundle name in list
 * order.
 */
using System.Collections;
using UnityEngine;

using Service;
using Util;

public sealed class AssetBundleLoader : MonoBehaviour {

	[SerializeField] private bool loadOnAwake;
	[SerializeField] private bool unloadOnDestroy;
	[SerializeField] private bool loadAsynchronously;
	[SerializeField] private string[] bundles;

	public void Awake() {
		if (loadOnAwake) {
			LoadBundles();
		}
	}

	public void OnDestroy() {
		if (unloadOnDestroy) {
			UnloadBundles();
		}
	}

	public void LoadBundles() {
		StartCoroutine(LoadBundlesCoroutine());
	}

	public void UnloadBundles() {
		AssetService assetService = GlobalState.AssetService;
		foreach (string bundle in bundles) {
			assetService.UnloadBundle(bundle);
		}
	}

	private IEnumerator LoadBundlesCoroutine() {
		while (SingletonBehaviour<GlobalState>.Instance == null) {
			yield return null;
		}

		AssetService assetService = GlobalState.AssetService;
	    var method = loadAsynchronously ? (System.Action<string>)assetService.LoadBundleAsync : assetService.LoadBundle;
		foreach (string bundle in bundles) {
		    method(bundle);
		}
	}
}
