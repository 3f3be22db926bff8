namespace UI.Popup
{
    /// <summary>
    /// Provides the rewarded advertisement control for the pre-level advertisement       
    /// </summary>
    public class PreLevelAdvertisementController : AdvertisementController
    {
        protected override bool PlayerIsEligible()
        {
            // Eligibility needs the player to have lost this level at least timesMustLost times.
            var timesLost = GlobalState.User.levels[GetLevelNumber()].timesLost;
            bool timesMustLostRequirement = timesLost >= config.timesMustLost;
            // This value is included in the returned result, so timesToShow caps the total views.
            bool timesToShowRequirement = GlobalState.User.timesShowed < config.timesToShow || config.timesToShow == -1;
            bool timesPerLevelRequirement = GlobalState.User.levels[GetLevelNumber()].pgb_timesPerLevel < config.timesPerLevel || config.timesPerLevel == -1;

            // Return
            return base.PlayerIsEligible() && timesMustLostRequirement && timesToShowRequirement && timesPerLevelRequirement;
        }

        protected override int GetLevelNumber()
        {
            return GetComponent<PreLevelPopup>().config.level;
        }

        /// <summary>
        /// The per-level counter is raised before the base grants the reward, so a repeat check
        /// already sees the new count.
        /// </summary>
        protected override void AdvertisementCallback()
        {
            // Do user op
            GlobalState.User.levels[GetLevelNumber()].pgb_timesPerLevel += 1;

            base.AdvertisementCallback();
        }
    }
}
