/*
 * Loads a bundle file from disk with AssetBundle.LoadFromFileAsync, stays queued until the request
 * is done, then passes the loaded bundle to the callback.
 */
using System;
using UnityEngine;

namespace Asset.Operation
{
	/// Loads an asset bundle from the devices file system and gives a reference
	/// of the loaded bundle.
	public sealed class LoadAssetBundleOperation : BaseAssetOperation
	{
		private AssetBundleCreateRequest	request;
		private Action<AssetBundle>			callback;
		private Func<string>				bundlePath;

		/// The path is asked for when the load begins, so a download chained before it has stored
		/// the file by then.
		public LoadAssetBundleOperation( Func<string> path, Action<AssetBundle> callback )
		{
			bundlePath = path;
			this.callback = callback;
		} // LoadAssetBundleOperation

		protected override void BeginOperation()
		{
			request = AssetBundle.LoadFromFileAsync( bundlePath() );
		} // BeginOperation

		protected override bool UpdateOperation()
		{
			return !request.isDone;
		} // UpdateOperation

		protected override void CompleteOperation()
		{
			// The callback receives null when the file could not be loaded as a bundle, so it must
			// handle that.
			callback( request.assetBundle );
		} // CompleteOperation
	} // LoadAssetBundleOperation
} // Asset.Operation
