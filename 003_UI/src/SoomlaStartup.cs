/*
 * On Awake, initializes Soomla Traceback with the app key and the device identifier from
 * JudiManager.
 */
using UnityEngine;
using Soomla.Traceback;
using gs.judi;

public class SoomlaStartup : MonoBehaviour {

	private const string appKey = "YOUR_SOOMLA_APP_KEY";

	private void Awake(){
		string judi = JudiManager.GetJUDI ();
		SoomlaTraceback.InitializeWithUserId(appKey, judi);
	}
}
