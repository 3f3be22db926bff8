// Stand-in for the Unity engine: UnityEngine.Time (advances a fixed step per frame).
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The real length of one frame of the stand-in player loop.</summary>
        public const float FrameStep = 1f / 60f;

        private static float frameDelta;
        private static float levelLoadTime;
        internal static bool inFixedStep;

        public static float time { get; private set; }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDelta; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime { get; internal set; }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup { get; private set; }

        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        /// <summary>Called by the scene loader when a scene has loaded (restarts timeSinceLevelLoad).</summary>
        public static void StandInSceneLoaded()
        {
            levelLoadTime = time;
        }

        internal static void Advance()
        {
            frameCount++;
            realtimeSinceStartup += FrameStep;
            frameDelta = FrameStep * timeScale;
            time += frameDelta;
        }

        internal static void Reset()
        {
            time = realtimeSinceStartup = fixedTime = levelLoadTime = frameDelta = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }
}
