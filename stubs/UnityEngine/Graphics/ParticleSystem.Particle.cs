// Stand-in for the Unity engine: UnityEngine.ParticleSystem.Particle, one particle's state.
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        /// <summary>
        /// Keeps six fields; Unity's particle has many more.
        /// </summary>
        public struct Particle
        {
            public Vector3 position { get; set; }

            public Vector3 velocity { get; set; }

            public float remainingLifetime { get; set; }

            public float startLifetime { get; set; }

            public float rotation { get; set; }

            public Color startColor { get; set; }
        }
    }
}
