/// <summary>
/// Payload-free marker events for leaderboard loads and level wins.
/// </summary>
public class LeaderboardsFriendsLoadedEvent : GameEvent
{
}
public class LeaderboardsLoadedEvent : GameEvent
{
}
public class LeaderboardsWinLevelEvent : GameEvent
{
}
