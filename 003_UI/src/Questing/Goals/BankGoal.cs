/*
 * Quest goal for the Bank event that adds coins to its progress on each won round. It counts only
 * when level state exists and either the level number is at least the user's maxLevel or the game
 * is in the Vip section. The amount comes from the bank for the round's stars and whether the
 * level is hard.
 */
using Analytics.Events;
using static GameConfig;
using UnityEngine;
using Util;

namespace Questing.Goals
{
    public class BankGoal : BaseQuestGoal<RoundEndEvent>
    {
        protected override void MakeProgress(RoundEndEvent gameEvent)
        {
            if (gameEvent.Result == LevelResult.Win && Level.levelState != null)
            {
                if (Level.levelState.levelNumber >= GlobalState.User.maxLevel || 
                    SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.Vip)
                {
                    // CalculateStars returns 3 for every score, so GetCoins always receives 3
                    // here.
                    int stars = CalculateStars(gameEvent.Score);
                    progress += GlobalState.User.bank.GetCoins(stars, Level.levelState.isHardLevel);
                }
            }
        }

        private int CalculateStars(int score)
        {
            int stars = 3;
            
            return stars;
        }
    }
}
