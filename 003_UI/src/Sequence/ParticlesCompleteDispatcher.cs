/*
 * Base for components that act once every particle system under them has finished. On enable it
 * gathers the systems and starts a coroutine that waits a frame, then until each has emitted, then
 * until each is no longer alive, and calls the subclass hook the frame after.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sequence
{
    public abstract class ParticlesCompleteDispatcher : MonoBehaviour
    {
        protected ParticleSystem[] particleSystems;

        public virtual void OnEnable()
        {
            particleSystems = GetParticleSystems();

            StartCompleteCheck();
        }

        public void StartCompleteCheck()
        {
            StartCoroutine(CheckForComplete());
        }

        protected IEnumerator CheckForComplete()
        {
            var index = 0;
            var count = particleSystems.Length;

            var unstartedSystems = particleSystems.ToList();
            yield return null;

            while (unstartedSystems.Count > 0)
            {
                unstartedSystems.RemoveAll((particleSystem) =>
                {
                    return particleSystem.particleCount > 0;
                });
                yield return null;
            }

            // Systems are checked in order and index only advances past a dead one, so this loop
            // ends only after every system has stopped.
            while (index < count)
            {
                if (particleSystems[index].IsAlive())
                    yield return null;
                else
                    index++;
            }

            Util.FrameUtil.OnNextFrame(() => OnAllSystemsComplete());
        }

        protected virtual ParticleSystem[] GetParticleSystems()
        {
            return GetComponentsInChildren<ParticleSystem>();
        }

        protected abstract void OnAllSystemsComplete();
    }
}
