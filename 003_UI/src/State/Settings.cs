namespace State
{
    /// <summary>
    /// Sound settings; both are on until the player turns them off.
    /// </summary>
    public sealed class Settings : PersistableStateHandler
    {
        private const string MUSIC_ON = "musicOn";
        private const string SFX_ON = "sfxOn";

        public override string Key
        {
            get { return "settings"; }
        }

        public bool musicOn
        {
            get { return GetValue<bool>(MUSIC_ON, true); }
            set { SetValue<bool>(MUSIC_ON, value); }
        }

        public bool sfxOn
        {
            get { return GetValue<bool>(SFX_ON, true); }
            set { SetValue<bool>(SFX_ON, value); }
        }
    }
}
