// Stand-in for the device the Unity engine runs on: settings that tests and the host may change.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class Device
    {
        public static RuntimePlatform Platform = RuntimePlatform.WindowsPlayer;
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int ScreenWidth = 1080;
        public static int ScreenHeight = 1920;

        /// <summary>Keys held down; Input reads them. Empty unless a test presses one.</summary>
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();

        /// <summary>Keys pressed this frame; Input.GetKeyDown reads them.</summary>
        public static readonly HashSet<KeyCode> PressedKeys = new HashSet<KeyCode>();

        public static int TouchCount;

        /// <summary>The pointer (mouse or first touch) in screen pixels; Input.mousePosition reads it.</summary>
        public static Vector3 PointerPosition;

        /// <summary>True while the pointer is held down; Input.GetMouseButton(0) reads it.</summary>
        public static bool PointerHeld;
    }
}
