/*
 * Adds the switch into the VIP world to the intro popup's confirm button.
 */
using System;
using System.Collections.Generic;

namespace UI.Popup
{
  public class VIPIntroPopup : Popup
  {
    public override void Setup(PopupConfig config)
    {
      // A missing action list is created first, so callers that supply none still get the world
      // change.
      config.affirmativeActions = config.affirmativeActions ?? new List<Action>();
      config.affirmativeActions.Add(() =>
      {
        VIP.VIPPopupLauncher.LaunchWorldChange();
      });

      // Base setup runs after the action is added, so it sees the full list.
      base.Setup(config);
    }
  }
}
