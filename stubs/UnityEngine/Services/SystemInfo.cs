// Stand-in for the Unity engine: UnityEngine.SystemInfo (fixed values for a plain desktop player).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return "00000000000000000000000000000000"; }
        }

        public static string deviceModel
        {
            get { return "StandIn"; }
        }

        public static string operatingSystem
        {
            get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; }
        }
    }
}
