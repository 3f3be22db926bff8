/*
 * Downloads a bundle from its URL with WWW and polls until done; on completion a subclass stores
 * the bytes if no error occurred, otherwise a report is sent, and either way the download is
 * disposed and the completion handler receives this operation.
 */
using UnityEngine;
using gs.log;
using Logger = gs.log.Logger;

namespace Asset.Operation
{
	/// Handles the downloading and storing an asset bundle from a remote server.
	public abstract class DownloadAssetBundleOperation : BaseAssetOperation
	{
		public delegate void CompletionHandler( DownloadAssetBundleOperation operation );

		public bool		Successful	{ get; private set; }
		public string	URL			{ get { return bundleURL; } }

		protected abstract void HandleDownloadedBundle( WWW bundle );

		private readonly CompletionHandler	callback;
		private readonly Logger				logger;
		private WWW							download;
		private readonly string				bundleURL;

		public DownloadAssetBundleOperation( string url, CompletionHandler callback )
		{
			bundleURL = url;
			this.callback = callback;
			logger = GlobalState.GetLogger( GetType() );
		}

		protected override void BeginOperation()
		{
			logger.Info( "Starting download of {0}", bundleURL );
			download = new WWW( bundleURL );
		} // BeginOperation

		protected override bool UpdateOperation()
		{
			// Keeps the operation queued until the download reports done, whether it succeeded or
			// failed.
			return !download.isDone;
		} // UpdateOperation

		protected override void CompleteOperation()
		{
			if( string.IsNullOrEmpty( download.error ) )
			{
				logger.Info( "Completed download of {0}", bundleURL );

				HandleDownloadedBundle( download );
				// Successful is set only after the subclass has handled the bytes.
				Successful = true;
			}
			else
			{
				LogHelper.SendReport( "Asset bundle download failure", 
									  string.Format( "Download error: {0}, {1}", download.error, bundleURL ) );
			}

			download.Dispose();
			download = null;

			// The handler also runs on failure, so it must check Successful.
			callback( this );
		} // CompleteOperation
	} // DownloadAssetBundleOperation
} // Asset.Operation
