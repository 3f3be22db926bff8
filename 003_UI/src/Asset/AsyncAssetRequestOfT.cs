/*
 * Carries one asynchronous load: the path and type to load, the loaded asset once an operation
 * stores it, and the caller's callback typed to T.
 */
using System;
using UnityEngine;

namespace Asset
{
	/// A generic handle on which a call to load an asset asynchronously goes through.
	public sealed class AsyncAssetRequest<T> : AsyncAssetRequest where T : UnityEngine.Object
	{
		/// The loaded asset if it is complete.
		public UnityEngine.Object Asset { get; set; }

		/// The callback that contains a reference to the asset.
		public Action<T> Callback { get; set; }

		/// The requested asset path.
		public string AssetPath { get; set; }

		/// The type of asset.
		/// This is used from Assets that are not located in AssetBundles.
		public Type AssetType { get; set; }

		/// Invokes the callback if the asset loading has completed.
		public void InvokeCallback()
		{
			if( Callback != null )
			{
				// The as cast hands the callback null when the stored asset is not a T or when
				// loading found nothing.
				Callback( this.Asset as T );
			}
		} // InvokeCallback
	} // AsyncAssetRequest<T> : AsyncAssetRequest
} // Asset
