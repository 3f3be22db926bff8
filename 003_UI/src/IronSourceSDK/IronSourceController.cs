using gs.judi;
using Rewards;
using Advertisements;
using Advertisements.Events;

using UnityEngine;


namespace IronSourceSDK
{
	/// <summary>
	/// An example how to control IronSource Sdk ad units via IronSourceEvents Class.
	/// </summary>
	public class IronSourceController : MonoBehaviour
	{
#pragma warning disable 414
        /// <summary>
        /// Only the Android key is ever returned by AppKey. The iOS key is serialized but unused.
        /// </summary>
        [SerializeField]
        // The Android AppKey
        string androidAppKey;

        [SerializeField]
        // The iOS AppKey
        string iOSAppKey;
#pragma warning restore 414

        /// <summary>
        /// Returns AppKey according to running platform.
        /// </summary>
        /// <value>The app key.</value>
        string AppKey
        {
            get
            {
                string appKey = string.Empty;
                appKey = androidAppKey;
                return appKey;
            }
        }

		// Called by Unity engine.
		void Start()
		{
            GlobalState.EventService.AddEventHandler<GSInitializedEvent>(this.OnGSInitialized);
        }

		void OnGSInitialized()
		{
            // Unsubscribed first so that IronSource is initialized only once.
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(this.OnGSInitialized);

            // see documnetation section level 5.1.1
            IronSource.Agent.setUserId(JudiManager.GetJUDI());

            // Sets IronSource initialization.
            IronSource.Agent.init(AppKey, IronSourceAdUnits.REWARDED_VIDEO);

            // Tracking network state
            IronSource.Agent.shouldTrackNetworkState(true);

            // From IronSource documentation. Validates the integration of IronSource TPNs and ad network SDKs.
            IronSource.Agent.validateIntegration();
        }

		/// <summary>
		/// Called by Unity engine when pausing the app.
		/// </summary>
		/// <param name="isPaused">If set to <c>true</c> is paused.</param>
		void OnApplicationPause(bool isPaused)
		{
			// Forwards pause and resume to the SDK as it requires.
			IronSource.Agent.onApplicationPause(isPaused);
		}
    }
}
