/*
 * Loads a list of named asset bundles through the global asset service, optionally on Awake, and
 * unloads them on destroy when that flag is set. Loading runs as a coroutine. It first waits frame
 * by frame for the GlobalState singleton, then loads each bundle synchronously or asynchronously
 * according to the inspector flag. Unloading happens immediately.
 */
using System.Collections;
using Service;
using UnityEngine;
using Util;

public sealed class AssetBundleLoader : MonoBehaviour {

	[SerializeField]
	bool loadOnAwake = default;

	[SerializeField]
	bool unloadOnDestroy = default;

	[SerializeField]
	bool loadAsynchronously = default;

	[SerializeField]
	string[] bundles = default;

	public void Awake() {
		if (this.loadOnAwake) {
			this.LoadBundles();
		}
	}

	public void OnDestroy() {
		if (unloadOnDestroy) {
			this.UnloadBundles();
		}
	}

	public void LoadBundles() {
		this.StartCoroutine(this.LoadBundlesCoroutine());
	}

	public void UnloadBundles() {
		var assetService = GlobalState.AssetService;
		foreach (var bundle in this.bundles) {
			assetService.UnloadBundle(bundle);
		}
	}

	IEnumerator LoadBundlesCoroutine() {
		while (SingletonBehaviour<GlobalState>.Instance == null) {
			yield return null;
		}

		var assetService = GlobalState.AssetService;
		var bundleLoader = this.loadAsynchronously ? (System.Action<string>)assetService.LoadBundleAsync : assetService.LoadBundle;
		foreach (var bundle in this.bundles) {
			bundleLoader(bundle);
		}
	}

}
