/*
 * Debug popup that shows GlobalState.PVPService and lets a tester act on it. Setup reads the
 * service once: the enabled flag, a dropdown of events with the time left on each, and, only when
 * the service is enabled, the event and group ids, the newly-enrolled toggle and a dropdown of
 * group users ranked by progress. The button methods pass straight through to the service. Nothing
 * refreshes after Setup, so the popup shows the state from when it opened.
 */
using UI.Popup;
using System.Collections.Generic;
using System.Linq;
using PVP;
using Util;

namespace UI.Popup
{
  public class DebugPVPPopup : Popup
  {
    /// <summary>
    /// Parent of the controls that need an enabled event system; the whole group is hidden when the
    /// service is off.
    /// </summary>
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject interactables;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Toggle enabledToggle;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Toggle newlyEnrolledToggle;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Button updateScoreButton;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Button claimIntermediateButton;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Button claimFinalButton;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text eventID;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text groupID;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Dropdown usersDropdown;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Dropdown eventsDropdown;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Button closeButton;

    public override void Setup(PopupConfig genericConfig)
    {
      base.Setup(genericConfig);
      Service.PVPService service = GlobalState.PVPService;
      this.enabledToggle.isOn = service.Enabled;
      if (service.Events != null)
      {
        // This is Unix time in seconds, while endTime is in milliseconds, hence the division by
        // 1000. Example: endTime 5,000,000 and currentTime 4,000 give 1,000 seconds left to
        // format.
        long currentTime = DateTimeUtil.GetUnixTime();
        IEnumerable<string> options = from pvpEvent in service.Events
          select string.Format("{0} ({1})", (object) pvpEvent.Key, (object) DateTimeUtil.ReadableStringForUnixTimestamp(pvpEvent.Value.endTime / 1000L - currentTime));
        this.BuildOptions(this.eventsDropdown, "Events", options);
      }
      // The event list is built even when the service is disabled, but group data is read only on
      // the enabled branch.
      if (!service.Enabled)
      {
        this.usersDropdown.interactable = false;
        this.interactables.SetActive(false);
      }
      else
      {
        this.newlyEnrolledToggle.isOn = service.NewlyEnrolled;
        // The listener is added after isOn is set, so setting the initial value does not write
        // back to the service.
        this.newlyEnrolledToggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.ToggleNewlyEnrolled));
        this.eventID.text = service.EventID;
        this.groupID.text = string.Format("{0} ({1})", (object) service.Group.bandId, (object) service.Group.id);
        // Users are listed highest progress first, for example 30, 12, 5.
        IEnumerable<string> options = from user in service.Group.users
          orderby user.Value.Progress descending
          select string.Format("{0} ({1})", (object) user.Key, (object) user.Value.Progress);
        this.BuildOptions(this.usersDropdown, "Users", options);
      }
    }

    public void ToggleNewlyEnrolled(bool value)
    {
      GlobalState.PVPService.NewlyEnrolled = value;
    }

    public void UpdateScore()
    {
      GlobalState.PVPService.UpdateScore();
    }

    public void ClaimIntermediateRewards()
    {
      GlobalState.PVPService.ClaimIntermediateRewards();
    }

    public void ClaimFinalReward()
    {
      // The claim result is ignored because the callback does nothing.
      GlobalState.PVPService.ClaimFinalReward(claimed => {});
    }

    /// <summary>
    /// Replaces all options, and entry 0 is always the initialOption label, so real items start at
    /// index 1.
    /// </summary>
    private void BuildOptions(UnityEngine.UI.Dropdown dropdown, string initialOption, IEnumerable<string> options)
    {
      dropdown.ClearOptions();
      List<UnityEngine.UI.Dropdown.OptionData> datas = new List<UnityEngine.UI.Dropdown.OptionData>();
      datas.Add(new UnityEngine.UI.Dropdown.OptionData(initialOption));
      foreach (string option in options)
        datas.Add(new UnityEngine.UI.Dropdown.OptionData(option));
      dropdown.AddOptions(datas);
    }
  }
}
