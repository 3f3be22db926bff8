/*
 * Once the GS service reports that it is initialized, checks the client id once per second. As
 * soon as the id is non-empty, it is set as the Crashlytics user identifier.
 */
using System.Collections;
using Fabric.Crashlytics;
using UnityEngine;
using gs;

public class CrashlyticsInfoSetter : MonoBehaviour {

    private const float DELAY = 1.0f;

    // Behaviour

    private void Start() {
        GlobalState.EventService.AddEventHandler<GSInitializedEvent>(GSInitialized);
    }

	private void GSInitialized() {
        // The handler unsubscribes itself, so only one polling coroutine is ever started.
        GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(GSInitialized);
        StartCoroutine(WaitForID());
    }

    private static IEnumerator WaitForID() {
        // A single wait object is reused for every poll.
        WaitForSeconds waitObject = new WaitForSeconds(DELAY);

        while (string.IsNullOrEmpty(GS.Api.ClientId)) {
            yield return waitObject;
        }
        Crashlytics.SetUserIdentifier(GS.Api.ClientId);
    }
}
