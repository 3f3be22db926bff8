/*
 * Lets an analytics event carry the ID of its task.
 */
namespace Analytics.Events
{
    public interface TaskIDEvent
    {
        string TaskID { get; }
    }
}
