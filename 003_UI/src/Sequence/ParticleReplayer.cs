/*
 * Replays a particle effect by swapping an optional sprite for a particle object, then hides the
 * particles again once the base dispatcher reports that all systems are complete.
 */
using UnityEngine;

namespace Sequence
{
    public class ParticleReplayer : ParticlesCompleteDispatcher
    {
        [SerializeField] private SpriteRenderer spriteRenderer;
        [SerializeField] private GameObject particleObject;

        public override void OnEnable()
        {
            // The systems are gathered from the particle object's children on each enable, for use
            // by the completion check.
            particleSystems = GetParticleSystems();
        }

        public void Reset()
        {
            if (spriteRenderer != null)
            {
                spriteRenderer.enabled = true;
            }

            particleObject.SetActive(false);
        }

        public void Play()
        {
            particleObject.SetActive(true);

            if (spriteRenderer != null)
            {
                spriteRenderer.enabled = false;
            }

            // The completion check starts only after the particle object has been activated.
            StartCompleteCheck();
        }

        protected override void OnAllSystemsComplete()
        {
            particleObject.SetActive(false);
        }

        protected override ParticleSystem[] GetParticleSystems()
        {
            return particleObject.GetComponentsInChildren<ParticleSystem>(true);
        }
    }
}
