/*
 * Entry points for the VIP popups and map switches. The instance methods let UI events call the
 * static ones.
 */
using Model;
using Service;
using System;
using UI;
using UI.Map;
using UI.Popup;
using UnityEngine;
using Util;

namespace VIP
{
  public class VIPPopupLauncher : MonoBehaviour
  {
    public void LaunchLeaderboard()
    {
      ShowLeaderboard();
    }

    public static void ShowLeaderboard()
    {
      // isFinal is true once time is up and goes with the request, so the leaderboard opens in its
      // ended form.
      var isFinal = GlobalState.VIPService.TimeRemaining <= 0;
      PopupHelper.EnqueueInFront(PopupType.VIPLeaderboard, isFinal);
    }

    public static void LaunchIntro()
    {
      PopupHelper.EnqueueInFront(PopupType.VIPIntro, false);
    }

    public void LaunchPreLevel()
    {
      LaunchPreLevelPopup();
    }

    /// <summary>
    /// Opens the pre-level popup for the VIP service's next level, passing the current stage so the
    /// banner can show it.
    /// </summary>
    public static void LaunchPreLevelPopup()
    {
      var next = GlobalState.VIPService.GetNextLevel();
      EnterLevelHelper.GoToLevel(next.Number, next.Type, GlobalState.VIPService.CurrentStage, PopupType.VIPPreLevel);
    }

    /// <summary>
    /// The theme and section are set before the map transition, so the VIP world loads with VIP
    /// styling and state.
    /// </summary>
    public static void LaunchWorldChange()
    {

      GlobalState.PopupService.SetTheme(GlobalState.VIPService.Theme);
      SingletonBehaviour<GlobalState>.Instance.CurrentGameSection = GameSection.Vip;
      MapTransition.GoToWorld(GlobalState.VIPService.GetWorld);
    }

    /// <summary>
    /// Reverses LaunchWorldChange and goes to the world that contains the user's highest level.
    /// </summary>
    public static void ReturnToMainMap()
    {
      GlobalState.PopupService.RemoveTheme();
      SingletonBehaviour<GlobalState>.Instance.CurrentGameSection = GameSection.Normal;
      var world = MapUtil.WorldForLevel((int)GlobalState.User.maxLevel);
      MapTransition.GoToWorld(world);
    }
  }
}
