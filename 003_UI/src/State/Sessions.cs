namespace State
{
    /// <summary>
    /// What the previous sessions left behind: the app version last run (empty before the first).
    /// </summary>
    public sealed class Sessions : PersistableStateHandler
    {
        private const string LAST_APP_VERSION = "lastAppVersion";

        public override string Key
        {
            get { return "sessions"; }
        }

        public string lastAppVersion
        {
            get { return GetValue<string>(LAST_APP_VERSION, string.Empty); }
            set { SetValue<string>(LAST_APP_VERSION, value); }
        }
    }
}
