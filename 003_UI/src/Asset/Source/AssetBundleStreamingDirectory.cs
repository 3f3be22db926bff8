/*
 * Represents the bundle folder shipped with the app, and it is only read. The constructor fills
 * the base class's name-to-hash table from the manifest instead of scanning files. Delete and
 * Refresh only log an error.
 */
namespace Asset.Source
{
    public sealed class AssetBundleStreamingDirectory : AssetBundleDirectory
    {
        private global::gs.log.Logger logger;

        public AssetBundleStreamingDirectory(string path, AssetManifest manifest)
            : base(path)
        {
            this.logger = global::gs.LoggerFactory.GetLogger(GetType());
            
            // If two manifest entries share a name, the later one's hash wins.
            foreach (AssetManifest.BundleManifest bundle in manifest.Bundles.Values)
            {
                bundles[bundle.Name] = bundle.FileHash;
            }
        }

        public override void Delete(string bundleName)
        {
            logger.Error("Delete should not be called on AssetBundleStreaminDirectory");
        }

        public override void Refresh()
        {
            logger.Error("Refresh should not be called on AssetBundleStreaminDirectory");
        }
    }
}
