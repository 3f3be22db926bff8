/*
 * Once GSInitializedEvent arrives, unsubscribes so the work runs only once. It then polls
 * GS.Api.ClientId every second until it is non-empty and hands it to Crashlytics as the user
 * identifier.
 */
using System.Collections;
using UnityEngine;
using gs;

public class CrashlyticsInfoSetter : MonoBehaviour
{
  private const float DELAY = 1f;

  void Start()
  {
    GlobalState.EventService.AddEventHandler<GSInitializedEvent>(GSInitialized);
  }

  void GSInitialized()
  {
    GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(GSInitialized);
    StartCoroutine(WaitForID());
  }

  static IEnumerator WaitForID()
  {
    var waitObject = new WaitForSeconds(DELAY);
    while (string.IsNullOrEmpty(GS.Api.ClientId))
      yield return waitObject;

    Fabric.Crashlytics.Crashlytics.SetUserIdentifier(GS.Api.ClientId);
  }
}
