/*
 * Lists the VIP standings in a popup and, once the event has ended, lets the player claim final
 * rewards or close. Start reads the VIP service, fires the finished events when time is up, builds
 * the rows and rebuilds them on each VIPUpdatedLeaderboardEvent. If the local user isn't among the
 * listed users, an extra row for them is built and its panel is moved under outsideContent.
 * Claiming or ending runs CheckFinalRewards once, guarded by claiming. It then closes after a
 * delay and either returns to the main map or removes the live event menu, depending on the
 * section.
 */
using Model;
using PVP;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Util;
using Leaderboard;

namespace VIP
{
  public class VIPLeaderboardPopulator : UI.Popup.Popup
  {
    [SerializeField]
    private Transform content;
    [SerializeField]
    private Transform outsideContent;
    [SerializeField]
    private GameObject entryPrefab;
    [SerializeField]
    private UnityEvent OnFinished;
    [SerializeField]
    private UnityEvent OnFinishedWithNoRewards;
    [SerializeField]
    private UnityEvent OnFinishedWithRewards;

    [SerializeField]
    private GameObject CoinsAnimation;
    /// <summary>
    /// Seconds the coin animation plays before the popup closes after a claim.
    /// </summary>
    [SerializeField]
    private float closeDelay = 2f;


    /// <summary>
    /// Set by the first claim or end call and never cleared, so repeated taps can't check rewards
    /// twice.
    /// </summary>
    private bool claiming;
    private List<GameObject> createdEntries = new List<GameObject>();
    private Service.VIPService service;
    /// <summary>
    /// The local user's row; ShowCoinsAnimator uses its height to place the coin animation.
    /// </summary>
    private GameObject localUserEntry;

    /// <summary>
    /// Waits closeDelay seconds before closing so the coin animation stays visible.
    /// </summary>
    public void ClaimFinalRewards()
    {
      if (claiming)
      {
        return;
      }
      claiming = true;
      service.CheckFinalRewards();
      ShowCoinsAnimator();

      HidePopup(closeDelay);
    }

    /// <summary>
    /// Closes without a delay because no coins are shown.
    /// </summary>
    public void EndNoRewards()
    {
      if (claiming)
      {
        return;
      }
      claiming = true;
      service.CheckFinalRewards();

      HidePopup();
    }

    /// <summary>
    /// After base setup, the affirmative actions are replaced, dropping any passed in, with one
    /// that opens the VIP pre-level popup on the next frame.
    /// </summary>
    public override void Setup(UI.Popup.PopupConfig config)
    {
      base.Setup(config);
      config.affirmativeActions = new List<Action>()
      {{() => FrameUtil.OnNextFrame(VIPPopupLauncher.LaunchPreLevelPopup)}};
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      GlobalState.EventService.RemoveEventHandler<VIPUpdatedLeaderboardEvent>(PopulateLeaderboard);
    }

    /// <summary>
    /// OnFinished always fires once time is up. The local user's 1-based position then picks
    /// between the rewards and no-rewards events, so rank 0 checks key 1.
    /// </summary>
    private void Start()
    {
      service = GlobalState.VIPService;
      if (service.TimeRemaining <= 0)
      {
        OnFinished.Invoke();
        var you = GlobalState.VIPService.User;
        var position = ((int)you.rank) + 1;
        if (GlobalState.VIPService.FinalUserRewards.ContainsKey(position))
        {
          OnFinishedWithRewards.Invoke();
        }
        else
        {
          OnFinishedWithNoRewards.Invoke();
        }
      }

      PopulateLeaderboard();
      GlobalState.EventService.AddEventHandler<VIPUpdatedLeaderboardEvent>(PopulateLeaderboard);
    }

    /// <summary>
    /// Rows are rebuilt from scratch on every update.
    /// </summary>
    private void PopulateLeaderboard()
    {
      ClearEntries();
      localUserEntry = null;
      var users = service.CurrentLeaderboardPositions.users;
      foreach (var user in users)
      {
        CreateEntry(user);
      }
      if (localUserEntry == null)
      {
        CreateEntry(GlobalState.VIPService.User, true);
      }
    }

    /// <summary>
    /// isOutsideTop is used only for the local user's extra row. Its first child is moved under
    /// outsideContent and added to createdEntries, because it no longer sits under the row and
    /// would otherwise survive ClearEntries.
    /// </summary>
    private void CreateEntry(LeaderboardUser user, bool isOutsideTop = false)
    {
      var newEntry = Instantiate(entryPrefab, content);
      createdEntries.Add(newEntry);

      if (localUserEntry == null && user.id == GlobalState.VIPService.User.id)
      {
        localUserEntry = newEntry;
      }

      var entryBehavior = newEntry.GetComponent<VIPLeaderboardEntry>();
      entryBehavior.Initialize(user);
      if (isOutsideTop)
      {
        var innerPanel = newEntry.transform.GetChild(0);
        innerPanel.transform.parent = outsideContent;
        // The reparent keeps the world transform, so the scale is reset to fit the new parent.
        innerPanel.localScale = Vector3.one;
        createdEntries.Add(innerPanel.gameObject);
        localUserEntry = innerPanel.gameObject;
      }
    }

    private void ClearEntries()
    {
      foreach (var item in createdEntries)
      {
        Destroy(item);
      }
      createdEntries.Clear();
    }

    /// <summary>
    /// When the delay ends, the coin animation is turned off before the popup closes. The added
    /// close action leaves the VIP map when it is current, or otherwise removes the live event menu
    /// popup.
    /// </summary>
    private void HidePopup(float delay = 0f)
    {
      FrameUtil.AfterDelay(delay, () =>
      {
        CoinsAnimation.SetActive(false);
        Close();

        Config.closeActions = Config.closeActions ?? new List<Action>();
        Config.closeActions.Add(() =>
        {
          if (SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.Vip)
          {
            SideContent.OpenSideContentMap.ReturnToMainMap();
          }
          else
          {
            GlobalState.PopupService.RemovePopupByType(UI.Popup.PopupType.LiveEventMenu);
          }
        });
      });
    }

    /// <summary>
    /// Shows the coin animation for each positive coin reward at the local user's position. Its x
    /// stays the same and only y moves to the local user's row.
    /// </summary>
    private void ShowCoinsAnimator()
    {
      var you = GlobalState.VIPService.User;
      var position = ((int)you.rank) + 1;
      if (GlobalState.VIPService.FinalUserRewards.ContainsKey(position))
      {
        var reward = GlobalState.VIPService.FinalUserRewards[position];
        if (reward != null)
        {
          foreach (var item in reward.rewards)
          {
            if (item.type.Contains("coins") && item.amount > 0)
            {
              var localPosition = CoinsAnimation.transform.position;
              localPosition = new Vector2(localPosition.x, localUserEntry.transform.position.y);
              CoinsAnimation.transform.position = localPosition;
              CoinsAnimation.SetActive(true);
            }
          }
        }
      }
    }
  }
}
