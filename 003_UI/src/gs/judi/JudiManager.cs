/*
 * Supplies a device identifier cached in a static field and in PlayerPrefs. GetJUDI returns the
 * cached value, else the stored one if it was saved under the current app version, else a freshly
 * generated one. Only Android and iOS generate an identifier; other platforms get null, which is
 * neither stored nor cached.
 */
namespace gs.judi {
	using UnityEngine;
	
	using gs.judi.api;
	
	public class JudiManager  {
		private const string JUDI_KEY = "gs.judi";
		private const string VERSION_KEY = "gs.judi.version";
		
		private static string JUDI;
		
		public static string GetJUDI () {
			//Is it already set, return it
			if(!string.IsNullOrEmpty(JUDI))
				return JUDI;

			// load from PlayerPrefs
			string version = PlayerPrefs.GetString(VERSION_KEY, null);
			if (!string.IsNullOrEmpty (version) && version == Application.version) {
				JUDI = PlayerPrefs.GetString (JUDI_KEY, null);
				if (!string.IsNullOrEmpty(JUDI))
					return JUDI;
			}
			
			JUDI = GenerateJudi ();
			
			return JUDI;
		}
		
		static string GenerateJudi(){
			IJudi judi;
			switch (Application.platform) {
				case RuntimePlatform.Android:
					judi = new JudiAndroid ();
					break;
				case RuntimePlatform.IPhonePlayer:
					judi = new JudiiOS ();
					break;
				default:
					return null;
			}
			
			string result = judi.GetID ();
			
			// store in player prefs
			PlayerPrefs.SetString (JUDI_KEY, result);
			// Because the app version is stored alongside the identifier, an app update makes the
			// next lookup generate a new identifier.
			PlayerPrefs.SetString (VERSION_KEY, Application.version);

			return result;
		}
	}
}
