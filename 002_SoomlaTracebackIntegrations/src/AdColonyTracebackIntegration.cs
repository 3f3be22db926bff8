/*
 * Reports fixed metadata for the AdColony integration to its NativeTracebackIntegration base: a
 * lowercase key, a display name, a version string, two dependency paths and empty native class
 * names. A single private instance is made lazily through the Instance property and reused after
 * that.
 */
using Soomla.Traceback;

namespace Soomla.Traceback.Integrations
{
    /// <summary>
    /// Describes the AdColony integration of Soomla Traceback: its name, version
    /// and the native libraries it depends on.
    /// </summary>
    public class AdColonyTracebackIntegration : NativeTracebackIntegration
    {

        /// <summary>
        /// The debug tag of this class.
        /// </summary>
        private const string TAG = "SoomlaTraceback AdColonyIntegration";

        private static AdColonyTracebackIntegration instance = null;
        /// <summary>
        /// Private so that objects can only be made through Instance.
        /// </summary>
        private AdColonyTracebackIntegration()
        {
        }
        
        private static AdColonyTracebackIntegration Instance {
            get {
                // The first read creates the instance, and every later read returns that same
                // object.
                if(instance == null) {
                    instance = new AdColonyTracebackIntegration();
                }
                return instance;
            }
        }
        
        public override string GetIntegrationName() {
            return "adcolony";
        }
        
        public override string GetIntegrationDisplayName() {
            return "AdColony";
        }
        
        public override string GetIntegrationVersion() {
            return "5.0.4";
        }
        
        /// <summary>
        /// Builds a new array on each call, with one iOS static library path and one Android jar
        /// path.
        /// </summary>
        public override string[] GetDependencies() {
            return new string[] {
                "Plugins/iOS/SoomlaTraceback/libAdColonyTracebackIntegration.a",
                "Plugins/Android/SoomlaTraceback/libs/AdColonyTracebackIntegration.jar"
            };
        }

        /// <summary>
        /// Gives an empty string instead of a class name, as GetAndroidClassName does.
        /// </summary>
        public override string GetiOSClassName() {
            return "";
        }
        
        public override string GetAndroidClassName() {
            return "";
        }
    }
}
