/*
 * State handler under the key "dailyChallengeAux" that holds the current and the previous daily
 * challenge event IDs. Each ID reads as an empty string until it is set.
 */
namespace State
{
	public sealed class AuxDailyChallengeState : StateHandler
    {
        private const string CURRENT_EVENT_ID = "currentEventID";
        private const string PREVIOUS_EVENT_ID = "previousEventID";

        public override string Key
        {
            get { return "dailyChallengeAux"; }
        }

        /// <summary>
        /// DailyChallengeState.current reads this through GlobalState.User.dailyChallengeAuxHandler
        /// to choose which event's data to return.
        /// </summary>
        public string currentEventID
        {
            get { return GetValue<string>(CURRENT_EVENT_ID, string.Empty); }
            set { SetValue<string>(CURRENT_EVENT_ID, value, true); }
        }

        public string previousEventID
        {
            get { return GetValue<string>(PREVIOUS_EVENT_ID, string.Empty); }
            set { SetValue<string>(PREVIOUS_EVENT_ID, value, true); }
        }
    }
}
