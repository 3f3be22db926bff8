/*
 * Shows the banner as a Roman numeral of the step number rather than the offset level number.
 */
using Analytics.Events;
using UI.Popup;

namespace SideContent.UI {
    public class SideContentPreLevelPopup : PreLevelPopup {
        protected override void SetBannerText(int levelNumber) {
            SetBannerTextRoman(SideContentHelper.NonOffsetLevelNumber(levelNumber));
        }
    }
}
