/*
 * Tracks bundle files on disk: Refresh creates the folder if needed and records each file named as
 * a bundle name plus a 32-character hash, and Delete removes a recorded bundle's file.
 */
using System.Text.RegularExpressions;
using System.IO;

namespace Asset.Source {
    /// Directory for managing the asset bundle files stored in Unity's Application.dataPath/AssetBundles folder.
    public sealed class AssetBundleDataDirectory : AssetBundleDirectory {
        /// <summary>
        /// Group 1 is the name and group 2 the hash; since the hash is anchored to the end,
        /// "level_one_" followed by 32 hash characters yields name "level_one". Other files are
        /// ignored.
        /// </summary>
        private readonly Regex nameMatch = new Regex( "^(.+)_([0-9a-z]{32})$" );

		public AssetBundleDataDirectory( string path ) : base( path ) {
            Refresh();
        } // AssetBundleDataDirectory

		/// Deletes the specified asset bundle from the directory.
		public override void Delete( string bundleName ) {
            // For an unrecorded bundle the path is null and File.Exists returns false, so nothing
            // is deleted.
            string path = GetPath( bundleName );
            if( File.Exists( path ) ) {
                File.Delete( path );
            }
        }

		/// Refreshes the list of available bundles.
		public override void Refresh() {
			bundles.Clear();

			// Create the directory if it doesn't exist yet
			if( !Directory.Exists( BasePath ) ) {
				Directory.CreateDirectory( BasePath );
			}

			// Load bundles
			string[] paths = Directory.GetFiles( BasePath );
            for( int i = 0; i < paths.Length; ++i ) {
                string path = paths[i];

                // Check if it matches the format from our bundle builder ({name}_{hash} with name alphanumeric and hash 32 hex chars)
                FileInfo info = new FileInfo( path );
                MatchCollection matches = nameMatch.Matches( info.Name );
                if( matches != null && matches.Count > 0 ) {
					// If two files yield the same name with different hashes, the later one replaces the earlier entry.
					bundles[matches[0].Groups[1].Value] = matches[0].Groups[2].Value;
                }
            }
        } // Refresh

    } // AssetBundleDataDirectory
}
