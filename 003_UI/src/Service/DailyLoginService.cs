/*
 * Daily login calendar: current day, rewards per day, and claiming today's rewards.
 */
using System.Collections.Generic;
using Rewards.Model;

namespace Service
{
    public interface DailyLoginService : SharedService
    {
        int CurrentDay();
        List<RewardInfo> GetRewards(int day);
        void ClaimCurrentDayRewards();
    }
}
