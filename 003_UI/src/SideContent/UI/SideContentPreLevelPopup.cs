/*
 * Sets the pre-level banner to a Roman numeral of the number
 * SideContentHelper.NonOffsetLevelNumber gives for the level.
 */
using UI.Popup;

namespace SideContent.UI
{
    public class SideContentPreLevelPopup : PreLevelPopup
    {
        protected override void SetBannerText(int levelNumber)
        {
            SetBannerTextRoman(SideContentHelper.NonOffsetLevelNumber(levelNumber));
        }
    }
}
