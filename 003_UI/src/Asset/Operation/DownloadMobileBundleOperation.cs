/*
 * Download operation that writes the fetched bundle bytes to a file path given at construction.
 */
using System.IO;
using UnityEngine;

namespace Asset.Operation
{
	/// Handles the downloading and storing of Mobile asset bundles.
	public sealed class DownloadMobileBundleOperation : DownloadAssetBundleOperation
	{
		private readonly string bundlePath;

		public DownloadMobileBundleOperation( string url, string path, CompletionHandler callback ) :
			base( url, callback )
		{
			bundlePath = path;
		} // DownloadBundleOperation

		/// Writes the bundle to the persistent data path.
		protected override void HandleDownloadedBundle( WWW bundle )
		{
			// FileMode.Create replaces any existing file at the path, and the full decoded
			// bundle data is written.
			byte[] data = bundle.bytes;
			using( FileStream stream = File.Open( bundlePath, FileMode.Create, FileAccess.Write, FileShare.Write ) )
			{
				stream.Write( data, 0, data.Length );
			}
		} // HandleDownloadedBundle
	} // DownloadMobileBundleOperation
} // Asset.Operation
