// Stand-in for the Unity engine: AnimationCurve.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keys sorted by time, cubic Hermite between neighbours using their tangents;
    /// before the first key and after the last the curve holds the end value.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Curve;

        public AnimationCurve()
        {
            m_Curve = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])Curve.Clone(); }
            set
            {
                m_Curve = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length => Curve.Length;

        private Keyframe[] Curve => m_Curve ?? (m_Curve = new Keyframe[0]);

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeStart == timeEnd ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = Curve;
            if (k.Length == 0)
            {
                return 0f;
            }
            // Both ends always clamp here; Unity's curve also offers loop and ping-pong wrap
            // modes, which this stub lacks.
            if (time <= k[0].time)
            {
                return k[0].value;
            }
            int last = k.Length - 1;
            if (time >= k[last].time)
            {
                return k[last].value;
            }
            int i = 0;
            while (k[i + 1].time < time)
            {
                i++;
            }
            return Hermite(k[i], k[i + 1], time);
        }

        private static float Hermite(Keyframe a, Keyframe b, float time)
        {
            float dt = b.time - a.time;
            if (dt <= 0f || float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
            {
                return a.value;
            }
            float s = (time - a.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value
                + (s3 - 2f * s2 + s) * a.outTangent * dt
                + (-2f * s3 + 3f * s2) * b.value
                + (s3 - s2) * b.inTangent * dt;
        }
    }
}
