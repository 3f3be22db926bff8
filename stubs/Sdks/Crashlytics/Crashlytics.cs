// Stand-in for Fabric Crashlytics (crash reporting): keeps keys, log lines and reported exceptions in memory and logs them.
using System.Collections.Generic;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static readonly Dictionary<string, string> Keys = new Dictionary<string, string>();
        public static readonly List<string> Reports = new List<string>();

        public static string UserIdentifier { get; private set; }

        public static void SetUserIdentifier(string identifier)
        {
            UserIdentifier = identifier;
        }

        public static void SetKeyValue(string key, string value)
        {
            Keys[key] = value;
        }

        public static void Log(string message)
        {
            UnityEngine.Debug.Log("Crashlytics: " + message);
        }

        /// <summary>
        /// The stack trace is dropped here, though Crashlytics sends it with the report. Only the
        /// name and reason are kept.
        /// </summary>
        public static void RecordCustomException(string name, string reason, string stackTraceString)
        {
            Reports.Add(name + ": " + reason);
            UnityEngine.Debug.Log("Crashlytics report " + name + ": " + reason);
        }
    }
}
