/*
 * Narrows base eligibility for the out-of-lives ad. The player must have lost the current level at
 * least timesMustLost times. timesShowed must be below timesToShow, where a timesToShow of -1
 * means there is no cap.
 */
using static GameConfig;
using Service;
using UnityCore.Math.Randomization;
using UnityEngine;

namespace UI.Popup
{
    public class OutOfLivesAdvertisementController : AdvertisementController
    {
		protected override bool PlayerIsEligible()
        {
            var levelState = GlobalState.User.levels[this.GetLevelNumber()];
            bool lostTimesExceeded = levelState.timesLost >= config.timesMustLost;
            bool timesShowedExceeded = GlobalState.User.timesShowed < config.timesToShow || config.timesToShow == -1;
            return base.PlayerIsEligible() && lostTimesExceeded && timesShowedExceeded;
        }
    }
}
