/*
 * Records finished tutorials as keys of a "completed" dictionary in the "tutorials" section; only
 * a key's presence counts, and each change saves the player's state.
 */
namespace State
{
    /// <summary>
    /// Finished tutorials by ID, and the debug switch that plays them again.
    /// </summary>
    public sealed class Tutorials : PersistableStateHandler
    {
        private const string FORCE_TUTORIALS = "forceTutorials";
        private const string COMPLETED = "completed";

        public override string Key
        {
            get { return "tutorials"; }
        }

        public bool forceTutorials
        {
            get { return GetValue<bool>(FORCE_TUTORIALS, false); }
            set { SetValue<bool>(FORCE_TUTORIALS, value); }
        }

        public bool IsComplete(string tutorialID)
        {
            return GetOrCreateStateContainer(COMPLETED).ContainsKey(tutorialID);
        }

        public void SetComplete(string tutorialID)
        {
            // Only the first completion stores and saves, and repeat calls do nothing.
            if (!IsComplete(tutorialID))
            {
                GetOrCreateStateContainer(COMPLETED)[tutorialID] = true;
                NotifyListenersCallback(this);
            }
        }

        public void WipeProgress()
        {
            // Clears only the completed IDs and leaves forceTutorials as it is; it saves even when
            // nothing was stored.
            GetOrCreateStateContainer(COMPLETED).Clear();
            NotifyListenersCallback(this);
        }
    }
}
