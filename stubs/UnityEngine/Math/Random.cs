// Stand-in for the Unity engine: Random.
namespace UnityEngine
{
    /// <summary>Shared random source; InitState(seed) makes the following draws repeatable.</summary>
    public static class Random
    {
        private const int Steps = 1 << 24;

        private static System.Random source = new System.Random();

        public static void InitState(int seed)
        {
            source = new System.Random(seed);
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value => source.Next(Steps + 1) / (float)Steps;

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>An int from min (included) to max (excluded); min when they are equal.</summary>
        public static int Range(int min, int max)
        {
            long span = (long)max - min;
            if (span == 0)
            {
                return min;
            }
            long step = (long)(source.NextDouble() * System.Math.Abs(span));
            return (int)(span > 0 ? min + step : min - step);
        }
    }
}
