namespace UI.Popup
{
    /// <summary>
    /// Provides the rewarded advertisement control for the Out of moves advertisement       
    /// </summary>
    public class PopCupOutOfMovesAdvertisementController : OutOfMovesAdvertisementController
    {
        protected override bool PlayerIsEligible()
        {
            // This variant is offered only while the offset level number stays below the
            // configured maxLevelUnlocked.
            return base.PlayerIsEligible() && GetLevelNumber() < config.maxLevelUnlocked;
        }

        protected override int GetLevelNumber()
        {
            // Shifts the level index by 10, so level 3 reads and writes the user's record at index
            // 13.
            var prefabOffset = 10;
            return Level.levelState.levelNumber + prefabOffset;
        }
    }
}
