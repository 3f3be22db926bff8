/// <summary>
/// Updates a UI.Text component to show the time remaining for Golden Heart power-up.
/// </summary>
namespace GoldenHeart.UI
{
    public class GoldenHeartTimeTextUpdater : TimeTextUpdater 
    {
        /// <summary>
        /// At zero or below, the base class leaves the last text in place.
        /// </summary>
        protected override long GetCurrentSeconds()
        {
            return GlobalState.User.purchasables.hearts.GoldenHeartSecondsRemaining;
        }
    }
}
