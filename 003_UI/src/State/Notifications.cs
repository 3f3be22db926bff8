namespace State
{
    /// <summary>
    /// Whether the player lets the game send notifications (on by default).
    /// </summary>
    public sealed class Notifications : PersistableStateHandler
    {
        private const string ENABLED = "enabled";

        public override string Key
        {
            get { return "notifications"; }
        }

        public bool enabled
        {
            get { return GetValue<bool>(ENABLED, true); }
            set { SetValue<bool>(ENABLED, value); }
        }
    }
}
