/*
 * Persists the current global leaderboard event ID. SetData starts a new event and zeroes the
 * user's globalLevels. ResetData only clears the ID.
 */
namespace State
{
	public sealed class GlobalLeaderboardState : PersistableStateHandler
    {
        private const string EVENT_ID = "eventID";

        public string eventID
        {
            get { return GetValue<string>(EVENT_ID, string.Empty); }
            set { SetValue<string>(EVENT_ID, value, true); }
        }

        public void SetData(string newEventID)
        {
            eventID = newEventID;
            GlobalState.User.globalLevels = 0;
        }

        public void ResetData()
        {
            eventID = string.Empty;
        }
    }
}
