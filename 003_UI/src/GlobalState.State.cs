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
        EventService.Persistent.AddEventHandler<Social.FBLoginEvent>(this.OnFBLogin);
    }

    /// <summary>
    /// The user is built from gs's saved state, so only once gs has loaded it.
    /// </summary>
    partial void OnGSStarted()
    {
        this.services.Get<ConfigService>().UpdateConfig();
        this.services.SetInstance<UserStateService>(new State.User());
        gs.GS.Api.StateChanged += this.OnUserStateChanged;
    }

    /// <summary>
    /// A Facebook login files the player under that account with gs (the server answers a frame
    /// later), which may bring back the state saved there.
    /// </summary>
    private void OnFBLogin(Social.FBLoginEvent gameEvent)
    {
        FBService facebook = this.services.Get<FBService>();
        if (gameEvent.Success && facebook != null && gs.GS.Api.Initialized)
        {
            string socialId = "fb" + facebook.ID;
            Util.FrameUtil.OnNextFrame(() => gs.GS.Api.LinkSocialId(socialId));
        }
    }

    private void OnUserStateChanged(gs.StateEventArgs args)
    {
        EventService.Dispatch(new StartUserStateChangeEvent(args));
        User.Reinitialize();
        EventService.Dispatch(new FinishUserStateChangeEvent(args));
    }
}
