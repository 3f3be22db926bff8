using UnityEngine;
using UnityEngine.UI;

namespace UI.Popup
{
    /// <summary>
    /// Provides the rewarded advertisement control for the Out of moves advertisement.       
    /// </summary>
    public class OutOfMovesAdvertisementController : AdvertisementController
    {
        [SerializeField]
        private GameObject NotNowButton;

        /// <summary>
        /// Runs once the rewarded ad has finished, so the extra moves are only granted after the ad
        /// completes.
        /// </summary>
        protected override void AdvertisementCallback()
        {
            // Give more moves on callback
            GetMoreMoves();
        }

        protected override void Start()
        {
            // The base Start must run first because it sets isElegible, which the block below
            // reads.
            base.Start();

            // When the ad is offered, the not-now button is hidden and the close button takes its
            // place as the way to decline.
            if (isElegible)
            {
                // Hide not now
                if (NotNowButton != null)
                {
                    NotNowButton.SetActive(false);
                }

                // Show close button
                closeButton.SetActive(true);
            }
        }

        protected override bool PlayerIsEligible()
        {
            // Stays 0 when either bird count is 0, so an empty board is checked against the range
            // as 0 percent.
            float percentageRemainingBirds = 0;
            bool completionPercentIsBetweenRange;

            bool birdsRequirement = false;
            if (GlobalState.SceneService.NextLevelType != LevelType.Boss)
            {
                // The end level is not a boss
                if (Level.levelState.BirdsAmount != 0 && Level.levelState.TotalInitialBirds != 0)
                {
                    // Integer division truncates before the float is stored, e.g. 7 remaining of
                    // 30 gives 23, not 23.33.
                    percentageRemainingBirds = (Level.levelState.BirdsAmount * 100) / Level.levelState.TotalInitialBirds;
                }

                completionPercentIsBetweenRange = percentageRemainingBirds >= config.completionPercent && percentageRemainingBirds <= config.completionPercentMax;
                birdsRequirement = Level.levelState.BirdsAmount >= config.minBirdsAmount;
            }
            else
            {
                // The end level is a boss
                percentageRemainingBirds = (Level.levelState.redBaronShieldsRemaining * 100) / Level.levelState.redBaronTotalShields;
                // Boss levels are judged by the share of shields left instead of birds, and they
                // have no minimum bird count.
                completionPercentIsBetweenRange = percentageRemainingBirds >= config.completionPercentRedBaron && percentageRemainingBirds <= config.completionPercentMaxRedBaron;
                birdsRequirement = true;
            }

            // A timesPerLevel of -1 means there is no per-level limit on how often this ad is
            // shown.
            bool timesPerLevelRequirement = GlobalState.User.levels[GetLevelNumber()].oom_timesPerLevel < config.timesPerLevel || config.timesPerLevel == -1;

            // Return
            return timesPerLevelRequirement && base.PlayerIsEligible() && completionPercentIsBetweenRange && birdsRequirement;
        }

        protected override int GetLevelNumber()
        {
            return Level.levelState.levelNumber;
        }

        /// <summary>
        /// Will refresh the levelstate, give the player new moves and close the popups
        /// </summary>
        private void GetMoreMoves()
        {
            // Increase amount
            Level.levelState.oomAdCount++;

            // Do user op
            GlobalState.User.levels[GetLevelNumber()].oom_timesPerLevel += 1;

            //Dispatch PurchasedExtraMovesEvent
            GlobalState.EventService.Dispatch(new PurchasedExtraMovesEvent(rewardData.quantity));

            // Close popups + level state
            CloseOpenPopup();
        }
    }
}
