namespace Velvovik.Storekit.api
{
    /// <summary>
    /// The app store that we are developing this game for
    /// </summary>
    public enum StorekitStore
    {
        /// <summary>
        /// Google is 0 and the default. Initialize takes the store as a string, not this enum.
        /// </summary>
        Google,
        Amazon,
        iOS,
        Fake
    }
}
