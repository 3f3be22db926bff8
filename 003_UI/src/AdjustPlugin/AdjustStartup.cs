/*
 * Starts the Adjust SDK when GS initialization fires, and unsubscribes first so it runs once.
 * Before starting, it adds session callback parameters: the device's Android ID, read through
 * Unity's Java bridge, plus an application code and the JUDI value. It then builds a production
 * config with suppressed logging and calls Adjust.start.
 */
using com.adjust.sdk;
using UnityEngine;
using gs.judi;

namespace AdjustPlugin
{
	public class AdjustStartup : MonoBehaviour
	{
		private void Start()
		{
			GlobalState.EventService.AddEventHandler<GSInitializedEvent>(StartAdjust);
		}

		private void StartAdjust()
		{
			GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(StartAdjust);

			string ADJUST_APP_KEY = "ADJUST_APP_TOKEN";

			var adjustEnv = AdjustEnvironment.Production;
			var adjustLogLevel = AdjustLogLevel.Suppress;

			// Adding AndroidID
			AndroidJavaClass clsUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			if (clsUnityPlayer != null)
			{
				AndroidJavaObject objActivity = clsUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject objResolver = objActivity.Call<AndroidJavaObject>("getContentResolver");

				// Class of Secure
				AndroidJavaClass clsSecure = new AndroidJavaClass("android.provider.Settings$Secure");
				Adjust.addSessionCallbackParameter("jc_android_id", clsSecure.CallStatic<string>("getString", new object[] { objResolver, "android_id" }));
				// The Java wrappers are disposed after the ID is read, in reverse order of
				// creation, to release their native references.
				clsSecure.Dispose();
				objResolver.Dispose();
				objActivity.Dispose();
			}
			clsUnityPlayer.Dispose();

			// Adding AppCd
			string applicationCd = "APPLICATION_CODE";
			Adjust.addSessionCallbackParameter("application_cd", applicationCd);
			Adjust.addSessionCallbackParameter("judi", JudiManager.GetJUDI());

			// The true argument allows the Suppress log level set next to take effect.
			AdjustConfig config = new AdjustConfig(ADJUST_APP_KEY, adjustEnv, true);
			config.setLogLevel(adjustLogLevel);
			Adjust.start(config);
		}
	}
}
