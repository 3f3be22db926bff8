/*
 * GlobalState's part for live operations: scheduled live events, the daily challenge, the PVP race,
 * the VIP leaderboard and the event and global leaderboards. Each handler listens for
 * GSInitializedEvent and asks the game server for its data from there.
 */
using Service;

public sealed partial class GlobalState
{
    public static LiveEventService LiveEventService => Instance.Services.Get<LiveEventService>();
    public static DailyChallengeService DailyChallengeService => Instance.Services.Get<DailyChallengeService>();
    public static PVPService PVPService => Instance.Services.Get<PVPService>();
    public static VIPService VIPService => Instance.Services.Get<VIPService>();
    public static LeaderboardService LeaderboardService => Instance.Services.Get<LeaderboardService>();
    public static GlobalLeaderboardService GlobalLeaderboardService => Instance.Services.Get<GlobalLeaderboardService>();

    partial void RegisterLiveOpsServices()
    {
        this.services.SetInstance<LiveEventService>(new LiveEvents.LiveEventTracker());
        this.services.SetInstance<DailyChallengeService>(new DailyChallenge.DailyChallengeEventHandler());
        this.services.SetInstance<PVPService>(new PVP.PVPEventHandler());
        this.services.SetInstance<LeaderboardService>(new Leaderboard.LeaderboardHandler());
        this.services.SetInstance<VIPService>(new VIP.VIPEventHandler());
        this.services.SetInstance<GlobalLeaderboardService>(new GlobalLeaderboard.GlobalLeaderboardHandler());
    }
}
