// Stand-in for the Unity engine: UnityEngine.Screen and ScreenOrientation.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public static class Screen
    {
        public static int width
        {
            get { return StandIn.Device.ScreenWidth; }
        }

        public static int height
        {
            get { return StandIn.Device.ScreenHeight; }
        }

        /// <summary>
        /// Setting this here only stores it; on a Unity mobile device it turns the screen.
        /// </summary>
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

        public static bool autorotateToPortrait { get; set; } = true;

        public static bool autorotateToPortraitUpsideDown { get; set; } = true;

        public static bool autorotateToLandscapeLeft { get; set; } = true;

        public static bool autorotateToLandscapeRight { get; set; } = true;
    }
}
