
/// <summary>
/// Handles all game settings, usually these are needed by large sections of the game, and need to be easy to modify
/// both in editor, and over the server.
/// The service will also handle overrides, which are focused around AB Testing the game. This means that overrides force
/// different values than what the server returns in setting the game up for both the change that the AB Test wants to introduce,
/// and it keeps the game consistent for the AB Test user base (and control user base)
/// 
/// </summary>
namespace Service
{
    public interface ConfigService : SharedService
    {
        /// <summary>
        /// RegisterBaseConfig supplies a GameConfig, and UpdateConfig refreshes Config, which may
        /// then differ from it.
        /// </summary>
        GameConfig Config { get; }
        void UpdateConfig();
        void RegisterBaseConfig(GameConfig config);
    }
}
