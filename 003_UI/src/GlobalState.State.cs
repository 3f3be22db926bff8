/*
 * GlobalState's part for the player's state and the game config.
 */
using Service;
using UnityEngine;

public sealed partial class GlobalState
{
    public static UserStateService User => Instance.Services.Get<UserStateService>();

    public GameConfig Config => this.services.Get<ConfigService>().Config;

    partial void RegisterStateServices()
    {
        var configService = new Config.ConfigRetriever();
        configService.RegisterBaseConfig(Resources.Load<GameConfig>("GameConfig"));
        this.services.SetInstance<ConfigService>(configService);
    }

    /// <summary>
    /// The user is built from gs's saved state, so only once gs has loaded it.
    /// </summary>
    partial void OnGSStarted()
    {
        this.services.Get<ConfigService>().UpdateConfig();
        this.services.SetInstance<UserStateService>(new State.User());
    }
}
