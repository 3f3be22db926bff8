/*
 * Loads one asset from a named bundle fetched from the global asset service when the operation
 * begins, then stores the result on the request and runs its callback.
 */
using System;
using UnityEngine;

namespace Asset.Operation
{
	/// Loads an asset from an AssetBundle.
	public sealed class LoadBundleAssetOperation : BaseAssetOperation
	{
		private readonly AsyncAssetRequest	assetRequest;
		private AssetBundleRequest			resourceRequest;
		private string						bundleName;

		public LoadBundleAssetOperation( AsyncAssetRequest request, string bundleName )
		{
			assetRequest = request;
            this.bundleName = bundleName;
		} // LoadAssetOperation

		protected override void BeginOperation()
		{
            // Only the part after the last slash names the asset: "ui/icons/star" gives "star",
            // and a path without a slash is used whole.
            int index = assetRequest.AssetPath.LastIndexOf( "/" );
            string filename = assetRequest.AssetPath.Substring( index + 1 );

            AssetBundle bundle = GlobalState.AssetService.GetBundle(bundleName);
            if (!bundle || bundle == null)
            {
				// With no bundle loaded the request stays null, so the operation finishes on its
				// next update and the callback gets a null asset.
				resourceRequest = null;
                return;
            }

            resourceRequest = bundle.LoadAssetAsync( filename, assetRequest.AssetType );
		} // BeginOperation

		protected override bool UpdateOperation()
		{
			return resourceRequest != null && !resourceRequest.isDone;
		} // UpdateOperation

		protected override void CompleteOperation()
		{
			assetRequest.Asset = ( resourceRequest == null ) ? null : resourceRequest.asset;
			assetRequest.InvokeCallback();
		} // CompleteOperation
	} // LoadAssetOperation
} // Asset.Operation
