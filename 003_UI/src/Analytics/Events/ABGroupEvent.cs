/*
 * Carries an A/B test identifier and the group assigned to it, both set once in the constructor.
 */
namespace Analytics.Events
{
    public sealed class ABGroupEvent : GameEvent
    {
        public string TestID { get; private set; }

        public string GroupID { get; private set; }

        public ABGroupEvent(string testID, string groupID)
        {
            TestID = testID;
            GroupID = groupID;
        }
    }
}
