/*
 * Data-free VIP events that are raised through the event service.
 */
using Leaderboard;

namespace VIP
{
  public class VIPClaimedFinalRewardEvent : GameEvent
  {
  }

  public class VIPClaimedIntermediateRewardEvent : GameEvent
  {
  }

  public class VIPUpdatedLeaderboardEvent : GameEvent
  {
  }
}
