/*
 * Performs no loading of its own: it finishes on its first update and invokes the request's
 * callback with whatever asset is already stored on the request.
 */
using UnityEngine;

namespace Asset.Operation
{
	/// Loads an asset from the AssetDatabase.
	/// This operation was designed so immediate loading of an asset can be done in the editor
	/// on both mobile bundle and resource source assets, unless you are using the AssetDatabase mode
	/// in which case it is done on only AssetDatabase source assets.
	public sealed class LoadDatabaseAssetOperation : BaseAssetOperation
	{
		private readonly AsyncAssetRequest	assetRequest;
		private AssetBundleRequest			resourceRequest;

		public LoadDatabaseAssetOperation( AsyncAssetRequest request )
		{
			assetRequest = request;
		} // LoadAssetOperation

		protected override void BeginOperation()
		{
		} // BeginOperation

		protected override bool UpdateOperation()
		{
			// False marks the operation finished the first time the handler updates it.
			return false;
		} // UpdateOperation

		protected override void CompleteOperation()
		{
			assetRequest.InvokeCallback();
		} // CompleteOperation
	} // LoadAssetOperation
} // Asset.Operation
