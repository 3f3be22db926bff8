// Stand-in for the Unity engine: UnityEngine.Input and KeyCode (no input unless a test sets StandIn.Device).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        RightShift = 303,
        LeftShift = 304,
        RightCommand = 309,
        LeftCommand = 310
    }

    public static class Input
    {
        public static bool anyKey
        {
            get { return StandIn.Device.HeldKeys.Count > 0; }
        }

        public static int touchCount
        {
            get { return StandIn.Device.TouchCount; }
        }

        public static Vector3 mousePosition
        {
            get { return StandIn.Device.PointerPosition; }
        }

        /// <summary>Only button 0 (the pointer) is held, never the others.</summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && StandIn.Device.PointerHeld;
        }

        public static bool GetKey(KeyCode key)
        {
            return StandIn.Device.HeldKeys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return StandIn.Device.PressedKeys.Contains(key);
        }
    }
}
