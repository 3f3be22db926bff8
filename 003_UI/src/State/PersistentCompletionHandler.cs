namespace State
{
    /// <summary>
    /// Remembers which keys (e.g. finished live events) are complete.
    /// </summary>
    public class PersistentCompletionHandler : StateHandler
    {
        public void MarkCompleted(string key)
        {
            SetValue<bool>(key, true);
        }

        public bool IsComplete(string key)
        {
            return GetValue<bool>(key, false);
        }

        /// <summary>
        /// Forgets every completed key.
        /// </summary>
        public void WipeProgress()
        {
            state.Clear();
            NotifyListenersCallback(this);
        }
    }
}
