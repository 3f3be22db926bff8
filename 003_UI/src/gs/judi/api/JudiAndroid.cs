/*
 * Gets the identifier on Android by calling getID on a Java helper object and passing Unity's
 * current activity. The helper object is created once and kept, while the activity and UnityPlayer
 * class handles are disposed after each call.
 */
namespace gs.judi.api {
	using UnityEngine;
	
	public class JudiAndroid : IJudi {
		private const string PROVIDER_NAME = "com.lanvania.providermanager";
		
		private AndroidJavaClass jc;
		private AndroidJavaObject jo;
		
		private const string javaPck = "com.lanvania.providermanager.JudiManager";
		
		public string GetID(){
			return getUUID ();
		}
		
		private string getUUID(){
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jp = jc.GetStatic<AndroidJavaObject>( "currentActivity" );

			string id = getJavaObject().Call<string>("getID", jp);
			jp.Dispose();
			jc.Dispose();

			return id;
		}
		
		private AndroidJavaObject getJavaObject(){
			if (jo == null) {
				jo = new AndroidJavaObject(javaPck);
			}
			
			return jo;
		}
	}
}
