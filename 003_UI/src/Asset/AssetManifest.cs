/*
 * Holds the manifest as bundle entries keyed by bundle name, each listing its dependencies,
 * contained assets, hashes and download URL. Json.NET fills the private setters through the
 * JsonProperty names using the parameterless constructors, while the other constructors build
 * entries in code.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

/// @ingroup Asset
namespace Asset
{
    /// Representation of the asset manifest file.
	/// The manifest in used in all non editor builds, it guides the client, asset_manager, on what asset bundles
	/// to download and where on the webserver it can be found. It also contains validation information to verify
	/// that the downloaded file is uncorrupted.
	/// See @ref ManifestBuilder for more information.
	///
	/// @remark The editor only asset manifest is a completely separate file and is managed by the AssetBuilder.
	/// @see AssetManifestSerializer
    public sealed class AssetManifest
    {
        [JsonProperty("bundles")]
        public Dictionary<string, BundleManifest> Bundles { get; private set; }

		/// Initializes a new instance of the AssetManifest class with no bundle manifests.
		/// @see AssetManifestSerializer
		public AssetManifest() : this( new BundleManifest[0] )
		{
		} // AssetManifest

		/// Initializes a new instance of the AssetManifest class with the given collection of bundles.
		/// @see AssetManifestSerializer
		public AssetManifest( IEnumerable<BundleManifest> bundles )
		{
			// ToDictionary throws on two bundles with the same name or a null name, so names must
			// be unique and set.
			Bundles = bundles.ToDictionary( ( bundle ) => bundle.Name );
		} // AssetManifest

		/// Gets a BundleManifest by its name.
		public BundleManifest GetBundleByName( string name )
		{
			// Throws KeyNotFoundException for a name not in the manifest; there is no fallback.
			return Bundles[name];
		} // GetBundleByName

		/// Manifest for a single asset bundle.
		public sealed class BundleManifest
		{
			[JsonProperty( "name" )]
			public string Name { get; private set; }

			[JsonProperty( "dependencies" )]
			public string[] Dependencies { get; private set; }

			[JsonProperty( "assets" )]
			public List<string> Assets { get; private set; }

			/// <summary>
			/// File hash, type hash and URL come only from JSON; the three-argument constructor
			/// leaves them null.
			/// </summary>
			[JsonProperty( "file_hash" )]
			public string FileHash { get; private set; }

			[JsonProperty( "type_hash" )]
			public string TypeHash { get; private set; }

			[JsonProperty( "url" )]
			public string Url { get; private set; }

			/// Initializes a new instance of the BundleManifest class with no additional information set.
			/// @see AssetManifestSerializer
			public BundleManifest()
			{
			} // BundleManifest

			/// Initializes a new instance of the BundleManifest class with the specified name,
			/// a collection of dependencies, and a collection of assets in the bundle.
			/// @see AssetManifestSerializer
			public BundleManifest( string name, IEnumerable<string> dependencies, IEnumerable<string> assets )
			{
				Name = name;
				// Dependencies and assets are copied into new collections, so later changes to the
				// passed sequences do not affect the entry.
				Dependencies = dependencies.ToArray();
				Assets = assets.ToList();
			} // BundleManifest
		} // BundleManifest
    }
}
