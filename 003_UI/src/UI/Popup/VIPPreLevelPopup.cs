/*
 * Pre-level popup for VIP levels. It only sets up booster buttons on Start, without running the
 * base Start, and shows the VIP stage in the banner instead of the level number.
 */
using Localization;
using TMPro;
using UI.Map;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popup
{
  public class VIPPreLevelPopup : PreLevelPopup
  {
    protected override void Start()
    {
      SetupBoosterButtons();
    }

    protected override void SetBannerText(int levelNumber)
    {
      // levelNumber is ignored; the banner is formatted with the stage from the popup config.
      bannerTextInstance.ReformatText(config.stage);
    }
  }
}
