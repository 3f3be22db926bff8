/*
 * Describes the AppLovin integration to the native traceback base class through fixed values (key,
 * display name, version, native library paths), exposed through a lazily created single instance.
 */
using UnityEngine;
using Soomla;

namespace Soomla.Traceback.Integrations{
	public class AppLovinTracebackIntegration : NativeTracebackIntegration {
		
		private const string TAG = "SoomlaTraceback AppLovinIntegration";
		private static AppLovinTracebackIntegration instance = null;
		
		private AppLovinTracebackIntegration() { }
		
		/// <summary>
		/// Created on first read and reused afterwards; because the constructor is private, only
		/// this class can create the object.
		/// </summary>
		private static AppLovinTracebackIntegration Instance {
			get {
				if (instance == null) {
					instance = new AppLovinTracebackIntegration();
				}
				return instance;
			}
		}
		
		/// <summary>
		/// Lower-case key, kept separate from the display name returned below.
		/// </summary>
		public override string GetIntegrationName() {
			return "applovin";
		}
		
		public override string GetIntegrationDisplayName() {
			return "AppLovin";
		}
		
		public override string GetIntegrationVersion() {
			return "4.1.1";
		}
		
		/// <summary>
		/// Lists the two native libraries the integration needs: a static library for iOS and a jar
		/// for Android.
		/// </summary>
		public override string[] GetDependencies() {
			return new string[] {
				"Plugins/iOS/SoomlaTraceback/libAppLovinTracebackIntegration.a",
				"Plugins/Android/SoomlaTraceback/libs/AppLovinTracebackIntegration.jar"
			};
		}
		
		public override string GetiOSClassName() {
			return "";
		}
		
		public override string GetAndroidClassName() {
			return "";
		}
	}
}
