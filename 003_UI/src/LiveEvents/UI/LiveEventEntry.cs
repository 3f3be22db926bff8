/*
 * One row in the event list that becomes a live event, PVP or daily challenge entry. The matching
 * setup adds the timer and launcher components at runtime and fires an animator trigger for the
 * row's look. Each setup appends its own action to OnClickPlay, which ClickPlay runs.
 */
using DailyChallenge;
using UnityEngine;
using UnityEngine.UI;
using PVP;
using Questing;
using System;

namespace LiveEvents.UI
{
    public class LiveEventEntry : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private Text timerText;

        private const string PVP_TRIGGER = "CaldevanKart";
        private const string VIP_TRIGGER = "VipClub";
        private const string HIGH_STRIKER_TRIGGER = "HighStriker";

        /// <summary>
        /// Starts with an empty handler, so ClickPlay never invokes a null delegate, even before
        /// any setup.
        /// </summary>
        private event Action OnClickPlay = () => { };

        /// <summary>
        /// Sets up the entry for a live event.
        /// </summary>
        /// <param name="activeEvent"></param>
        public void SetupLiveEvent(LiveEvent activeEvent)
        {
            LiveEventUITimer liveTimer = gameObject.AddComponent<LiveEventUITimer>();
            liveTimer.timerText = timerText;
            liveTimer.Setup(activeEvent);
            LiveEventPopupLauncher launcher = gameObject.AddComponent<LiveEventPopupLauncher>();
            launcher.Setup(activeEvent.TaskID);
            // The trigger name is the event's schedule ID, so the animator needs a trigger with
            // exactly that name.
            animator.SetTrigger(activeEvent.ScheduleData.eventID);

            if (activeEvent.Definition.type == QuestType.SideContent)
            {
                // For side-content events, play replaces the current popup's close actions with
                // one that resumes the event only while time remains, then closes that popup. A
                // popup must already be open.
                OnClickPlay += () =>
                {
                    var currentPopup = GlobalState.PopupService.CurrentPopup;
                    
                    var popupConfig = currentPopup.Config;
                    popupConfig.closeActions = new System.Collections.Generic.List<Action> {
                        () =>
                        {
                            if (activeEvent.TimeRemaining > 0)
                            {
                                GlobalState.EventService.Dispatch(new Events.LiveEventContinueEvent());
                            }
                        }
                    };
                    currentPopup.Close();
                };
            }
            else
            {
                // Every other live event type opens its event popup through the launcher added
                // above.
                OnClickPlay += () => launcher.LaunchPopup();
            }
        }

        public void SetupPVP()
        {
            PVPTimerBadge badge = gameObject.AddComponent<PVPTimerBadge>();
            badge.timerText = timerText;
            PVPPopupLauncher pvpLauncher = gameObject.AddComponent<PVPPopupLauncher>();
            animator.SetTrigger(PVP_TRIGGER);
            OnClickPlay += () => pvpLauncher.LaunchLeaderboard();
        }
        
        public void SetupDailyChallenge()
        {
            var timer = gameObject.AddComponent<DailyChallengeEventTimer>();
            timer.timerText = timerText;
            var dcLauncher = gameObject.AddComponent<DailyChallengeBadge>();
            animator.SetTrigger(HIGH_STRIKER_TRIGGER);
            OnClickPlay += () => dcLauncher.LaunchEventPopup();
        }
        
        public void ClickPlay()
        {
            OnClickPlay();
        }
    }
}
