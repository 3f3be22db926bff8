using System;
using System.Collections.Generic;
using DailyLogin.UI;
using Rewards.Model;
using Service;
using UI.Popup;
using UnityEngine.SceneManagement;
using UnityEngine;
using Util;

namespace DailyLogin
{
    // Service that will handle all the  game logic.
    public sealed class DailyLoginHandler : DailyLoginService
    {
        public const int NUMBER_OF_DAYS = 7;

        public DailyLoginHandler(){
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
        }

        public int CurrentDay(){
            return (int)GlobalState.User.dailyLoginDay;
        }

        public List<RewardInfo> GetRewards(int day){
            return GlobalState.LootTableService.GetRewards(SingletonBehaviour<GlobalState>.Instance.Config.dailyLoginConfig.lootTableId, day - 1);
        }

        private void OnGSInitialized()
        {
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);
            GlobalState.SceneService.OnFinishedLoading += ShowPopup;
        }

        //Should we increment a day or reset ?
        private void CheckLoginTime(){

            var user = GlobalState.User;
            var pacificTime = DateTime.UtcNow.AddHours(-8.0);
            var pacificDate = new DateTime(pacificTime.Year, pacificTime.Month, pacificTime.Day);
            long diff = pacificDate.Ticks - user.lastLoginDate;
            long day = 1;
            bool validateTime = true;

            #if !UNITY_EDITOR
            if (gs.GS.Api.ServerTime.IsClockValid() == false)
            {
                validateTime = false;
            }
            #endif
            if ( validateTime || SingletonBehaviour<GlobalState>.Instance.Config.dailyLoginConfig.notUseTimeValidation )
            {
                if (diff >= TimeSpan.FromDays(1).Ticks)
                {
                    // Reset logic in case the user did not log in the day before. If the diff is exactly one day increment the day.
                    if (diff == TimeSpan.FromDays(1).Ticks)
                    {
                        if (user.dailyLoginDay < NUMBER_OF_DAYS)
                        {
                            day = user.dailyLoginDay + 1;
                        }
                    }
                    user.hasClaimedCurrentDailyLoginReward = false;
                    user.dailyLoginDay = day;
                    user.lastLoginDate = pacificDate.Ticks;
                }
            }
        }

        private void ShowPopup()
        {
            var dailyLoginConfig = SingletonBehaviour<GlobalState>.Instance.Config.dailyLoginConfig;
            if(SceneManager.GetActiveScene().name == "Map" && dailyLoginConfig.enabled && ((int)dailyLoginConfig.unlockAtLevel) <= ((int)GlobalState.User.maxLevel))
            {
                CheckLoginTime();

                //Check if the user has claim the reward
                if(GlobalState.User.hasClaimedCurrentDailyLoginReward == false)
                {
                    Util.NetworkUtil.TestConnection(OnTestConnectionResult);
                }
            }
        }

        private void OnTestConnectionResult(string error)
        {
            if (string.IsNullOrEmpty(error))
            {
                var config = new GenericPopupConfig()
                {
                    Type = PopupType.DailyLoginPopup,
                    Priority = PopupPriority.VeryHigh
                };

                GlobalState.PopupService.Enqueue(config);
            }
        }

        //This method will apply current day daily login rewards
        public void ClaimCurrentDayRewards()
        {

            foreach (RewardInfo info in GetRewards(CurrentDay()))
            {
                GlobalState.RewardService.Create(info.reward).Apply(info.amount);
                GlobalState.EventService.Dispatch(new Analytics.Events.BonusReceivedEvent(info.reward, info.amount));
            }
            GlobalState.User.hasClaimedCurrentDailyLoginReward = true;
        }
    }
}
