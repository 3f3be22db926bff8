/*
 * Lets an advertisement event report the type of item involved.
 */
namespace Advertisements.Events
{
    public interface ItemTypeEvent 
    {
        string ItemType { get; }
    }
}
