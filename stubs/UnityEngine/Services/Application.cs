// Stand-in for the Unity engine: UnityEngine.Application, RuntimePlatform and NetworkReachability.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { return StandIn.Player.PersistentDataPath; }
        }

        public static string dataPath
        {
            get { return StandIn.Player.DataPath; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string version
        {
            get { return "1.0.0"; }
        }

        public static string identifier
        {
            get { return "com.example.bubbleshooter"; }
        }

        public static RuntimePlatform platform
        {
            get { return StandIn.Device.Platform; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static NetworkReachability internetReachability
        {
            get { return StandIn.Device.Reachability; }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only logs the URL in this stub; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>
        /// Only logs in this stub; in Unity it shuts the player down.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }
    }
}
