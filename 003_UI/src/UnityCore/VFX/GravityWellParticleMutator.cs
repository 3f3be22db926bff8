/*
 * Pulls particles toward this object's position each time ApplyMutation runs, adds an optional
 * swirl around it, and kills particles that come within killDistance, reporting where they died
 * through OnParticleDeath.
 */
using UnityEngine;

namespace UnityCore.VFX
{
    /// <summary>
    /// The particles gravitates towards the mutator.
    /// </summary>
    public sealed class GravityWellParticleMutator : ParticleMutator
    {
        #region Private Fields

        /// <summary>
        /// A 90-degree turn about z, used to make the swirl tangent to the pull.
        /// </summary>
        private readonly static Quaternion rotationHelper = Quaternion.Euler(0f, 0f, 90f);

        [SerializeField]
        private float strength;

        [SerializeField]
        private float rotationalStrength;

        [SerializeField]
        private AnimationCurve rotationalStrengthCurve;

        [SerializeField]
        private float killDistance;

        private Transform attachedTransform;

        #endregion

        #region Constructor

        /// <summary>
        /// Values serialized in the Inspector replace these defaults on loaded components.
        /// </summary>
        public GravityWellParticleMutator()
        {
            strength = 1f;
            rotationalStrength = 1f;
            killDistance = 0.001f;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// On particle death.
        /// Parameter 1: position of death.
        /// </summary>
        /// <value>The on death action.</value>
        public System.Action<Vector3> OnParticleDeath = (a) => { return; };

        #endregion

        #region Properties

        public float Strength
        {
            get { return strength; }
            set { strength = value; }
        }

        public float RotationalStrength
        {
            get { return rotationalStrength; }
            set { rotationalStrength = value; }
        }

        #endregion

        #region Private and protected methods

        void Awake()
        {
            attachedTransform = transform;
        }

        public override void ApplyMutation (int particleCount, ParticleSystem.Particle[] buffer, int channelCount, int targetChannel)
        {
            if (targetChannel >= particleCount) {
                return;
            }

            Vector3 mutatorPosition = attachedTransform.position;

            float distanceToMutator = 0f;
            // Strided loop: with channelCount 3 and targetChannel 1, particles 1, 4, 7 and so on
            // are processed, so the channels split the buffer between them.
            for (int i = targetChannel; i < particleCount; i += channelCount)
            {
                // Converting to Vector2 drops z, so the distance and the pull act in the XY plane
                // only.
                Vector2 direction = mutatorPosition - buffer[i].position;
                distanceToMutator = direction.magnitude;
                // In this branch the pull is divided by the remaining-life fraction, so it doubles
                // at half life.
                if (distanceToMutator > killDistance)
                {
                    // range [0, 1]
                    float remainingLife = buffer[i].remainingLifetime / buffer[i].startLifetime;

                    // normalized
                    direction = direction / distanceToMutator;

                    // rotational
                    if (!Mathf.Approximately(rotationalStrength, 0f))
                    {
                        // The swirl moves position directly; rotating the outward vector (-1,0)
                        // gives (0,-1), a counterclockwise orbit when the strength and curve
                        // values are positive.
                        buffer[i].position += rotationHelper * (Vector3)(-direction) * (rotationalStrength * rotationalStrengthCurve.Evaluate(remainingLife) * Time.deltaTime);
                    }

                    // gravity-like effect
                    buffer[i].velocity += (Vector3)(direction * (Time.deltaTime * strength / remainingLife));

                }
                else
                {
                    OnParticleDeath(buffer[i].position);
                    // Zero remaining lifetime marks the particle as expired.
                    buffer[i].remainingLifetime = 0;
                }
            }

        }

        #endregion
    }
}
