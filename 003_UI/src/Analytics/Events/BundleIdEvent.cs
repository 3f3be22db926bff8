/*
 * Lets an analytics event carry the bundle ID it refers to.
 */
namespace Analytics.Events
{
    public interface BundleIDEvent
    {
        string BundleID { get; }
    }
}
