/*
 * Tracks the PVP event the player is in and whether its final reward was claimed; each real change
 * saves the player's state through PersistableStateHandler.
 */
namespace State
{
    /// <summary>
    /// The PVP race the player is enrolled in, and whether its final reward was claimed.
    /// </summary>
    public sealed class PVPState : PersistableStateHandler
    {
        private const string EVENT_ID = "eventID";
        private const string CLAIMED_FINAL_REWARD = "claimedFinalReward";

        public string eventID
        {
            get { return GetValue<string>(EVENT_ID, string.Empty); }
            set { SetValue<string>(EVENT_ID, value); }
        }

        public bool claimedFinalReward
        {
            get { return GetValue<bool>(CLAIMED_FINAL_REWARD, false); }
            set { SetValue<bool>(CLAIMED_FINAL_REWARD, value); }
        }

        /// <summary>
        /// Each assignment notifies on its own, so a new event can trigger two saves, while a value
        /// equal to the stored one triggers none.
        /// </summary>
        public void SetData(string newEventID)
        {
            eventID = newEventID;
            claimedFinalReward = false;
        }

        public void ResetData()
        {
            eventID = string.Empty;
            claimedFinalReward = false;
        }
    }
}
