/*
 * Shows the new-message indicator only while FBService reports LoggedIn and the inbox holds at
 * least one message. Start sets it once, and it is set again each time a
 * ClearNewMessagesNotificationEvent or FBLoginEvent arrives. OnDestroy removes both handlers.
 */
using UnityEngine;

/**Checks if there are new messages and enables a new message indicator. */
public class CheckNotification : MonoBehaviour
{
    /**The notification object itself. */
    [SerializeField] private GameObject notification;

    private void Start()
    {
        GlobalState.EventService.AddEventHandler<ClearNewMessagesNotificationEvent>(ClearNewMessagesNotification);
        GlobalState.EventService.AddEventHandler<Social.FBLoginEvent>(ClearNewMessagesNotification);

        notification.SetActive(Util.SingletonBehaviour<GlobalState>.Instance.Services.Get<Service.FBService>().LoggedIn &&
                               GlobalState.InboxService.Messages.Count > 0);
    }

    /// <summary>
    /// Despite the name, this recomputes the indicator rather than hiding it, so the indicator
    /// stays on while messages remain.
    /// </summary>
    private void ClearNewMessagesNotification()
    {
        notification.SetActive(Util.SingletonBehaviour<GlobalState>.Instance.Services.Get<Service.FBService>().LoggedIn &&
                               GlobalState.InboxService.Messages.Count > 0);
    }

    private void OnDestroy()
    {
        GlobalState.EventService.RemoveEventHandler<ClearNewMessagesNotificationEvent>(ClearNewMessagesNotification);
        GlobalState.EventService.RemoveEventHandler<Social.FBLoginEvent>(ClearNewMessagesNotification);
    }
}

/// <summary>
/// Carries no data. Dispatching it only makes listening indicators recompute their visibility.
/// </summary>
public class ClearNewMessagesNotificationEvent : GameEvent { }
