/*
 * Loads an asset from built-in resources with Resources.LoadAsync using the request's path and
 * type, then stores it on the request and invokes its callback.
 */
using UnityEngine;

namespace Asset.Operation
{
	/// Loads an asset from the ResourcesSource.
	public sealed class LoadResourcesAssetOperation : BaseAssetOperation
	{
		private readonly AsyncAssetRequest	assetRequest;
		private ResourceRequest				resourceRequest;

		public LoadResourcesAssetOperation( AsyncAssetRequest request )
		{
			assetRequest = request;
		} // LoadAssetOperation

		protected override void BeginOperation()
		{
			resourceRequest = Resources.LoadAsync( assetRequest.AssetPath, assetRequest.AssetType );
		} // BeginOperation

		protected override bool UpdateOperation()
		{
			return !resourceRequest.isDone;
		} // UpdateOperation

		protected override void CompleteOperation()
		{
			// The asset is null when nothing of that type exists at the path.
			assetRequest.Asset = resourceRequest.asset;
			assetRequest.InvokeCallback();
		} // CompleteOperation
	} // LoadAssetOperation
} // Asset.Operation
