/*
 * Keeps a map from bundle name to the file hash found on disk, filled by the subclass Refresh, and
 * builds file paths of the form name_hash under the base path.
 */
using System.Collections.Generic;
using System.IO;

/// @ingroup Asset
namespace Asset.Source {
	/// Abstract base class for managing the downloaded asset bundles.
	public abstract class AssetBundleDirectory {

		protected readonly Dictionary<string, string> bundles = new Dictionary<string, string>();

		/// Path to the directory on disk.
		public string BasePath { get; private set; }

		// Creates the directory at path
		protected AssetBundleDirectory( string path ) {
			BasePath = path;
		} // AssetBundleDirectory

		/// Returns the file hash for the specified asset bundle.
		public string GetHash( string bundleName ) {
			// Null for a bundle not in the map.
			return bundles.ContainsKey( bundleName ) ? bundles[bundleName] : null;
		} // GetHash

		/// Deletes the specified asset bundle from the directory.
		public abstract void Delete( string bundleName );

		/// Refreshes the list of available bundles.
		public abstract void Refresh();

		/// Returns the correct path for the specified asset bundle.
		public string GetPath( string bundleName ) {
			return GetPath( bundleName, GetHash( bundleName ) );
		} // GetPath

		/// Returns the full path to the file for the specified bundle name and hash.
		public string GetPath( string bundleName, string fileHash ) {
			string result = null;

			string bundleHash;
			// A path is returned only when the recorded hash equals the given one; bundle "ui"
			// recorded with hash h gives BasePath/ui_h for h and null for any other hash.
			if( bundles.TryGetValue( bundleName, out bundleHash ) && fileHash == bundleHash ) {
				result = Path.Combine( BasePath, string.Format( "{0}_{1}", bundleName, fileHash ) );
			}

			return result;
		} // GetPath
	} // AssetBundleDirectory
} // Asset.Source
