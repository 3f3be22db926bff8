/*
 * Shows the current VIP stage on the event map and watches the timer every frame. When the timer
 * reaches zero, it hides the stage button, closes open popups and shows the final leaderboard.
 */
using Localization;
using PVP;
using UI;
using UI.Map;
using UI.Popup;
using UnityEngine;
using Util;

namespace VIP
{
  public class VIPMapHandler : MonoBehaviour
  {
    [SerializeField]
    private LocalizedText stageText;
    [SerializeField]
    private GameObject stageButton;


    private bool isFinished;

    public void UpdateText()
    {
      stageText.ReformatText(GlobalState.VIPService.CurrentStage);
    }

    private void Start()
    {
      UpdateText();
    }

    private void Update()
    {
      // isFinished latches, so the shutdown below runs once even though Update keeps polling.
      if (!isFinished && GlobalState.VIPService.TimeRemaining == 0)
      {
        isFinished = true;
        stageButton.SetActive(false);

        var service = GlobalState.PopupService;
        if (service.CurrentPopup != null)
        {
          service.CurrentPopup.Close();
        }

        // The current popup is read again after the first close. If the leaderboard is still
        // current, it is closed even while input is blockaded.
        var popup = GlobalState.PopupService.CurrentPopup;
        if (popup != null && popup.Config.Type == PopupType.VIPLeaderboard)
        {
          popup.CloseIgnoringBlockade();
        }

        // The final leaderboard is opened a frame later, after the closes above have taken effect.
        FrameUtil.OnNextFrame(VIPPopupLauncher.ShowLeaderboard);
      }
    }
  }
}
