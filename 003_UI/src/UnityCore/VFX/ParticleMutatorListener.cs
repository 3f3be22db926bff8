/*
 * Each frame, copies the ParticleSystem's live particles into a static buffer shared by all
 * listeners, lets each active mutator edit them, and writes them back. Mutators either all see
 * every particle or, when split, each gets an interleaved share. Registration runs both ways: the
 * listener subscribes to each mutator, and mutators call OnMutatorChanged when they are enabled or
 * disabled. It can also unsubscribe from everything once all its particles have died.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityCore.VFX
{
    public sealed class ParticleMutatorListener : MonoBehaviour 
    {
        public ParticleSystem AttachedParticleSystem { get; private set; }
        
        [SerializeField] private bool splitParticlesPerMutator = false;
        [SerializeField] private bool stopListeningAfterParticleDeath = false;
        
        /// <summary>
        /// Set in the editor; after Start it holds only active mutators, while registeredMutators
        /// keeps every mutator subscribed to.
        /// </summary>
        [SerializeField] private List<ParticleMutator> mutators = new List<ParticleMutator>();

        private bool hasEmittedSomeParticles = false;

        private readonly List<ParticleMutator> registeredMutators = new List<ParticleMutator>();

        /// <summary>
        /// Each Awake raises particleBufferSize to the largest maxParticles seen, and VerifyBuffer
        /// grows the array to match.
        /// </summary>
        private static ParticleSystem.Particle[] particleBuffer;
        private static int particleBufferSize = 0;
        private static void VerifyBuffer() 
        {
            if(particleBuffer == null || particleBuffer.Length < particleBufferSize)
                particleBuffer = new ParticleSystem.Particle[particleBufferSize];
        }

        public void AddMutator(ParticleMutator mutator) 
        {
            mutator.AddListener(this);
            registeredMutators.TryAdd(mutator);

            if(mutator.isActiveAndEnabled) 
                mutators.TryAdd(mutator);
        }
        public void OnMutatorChanged(ParticleMutator mutator)
        {
            if(mutator.isActiveAndEnabled) 
                mutators.TryAdd(mutator);
            else
                mutators.Remove(mutator);
        }
        
        private void Awake() 
        {
            AttachedParticleSystem = GetComponent<ParticleSystem>();
            particleBufferSize = Mathf.Max(particleBufferSize, AttachedParticleSystem.maxParticles);
        }

        private void Start() 
        {
            VerifyBuffer();

            // Iterating backwards lets RemoveAt(i) run without shifting entries not yet visited.
            for(var i = mutators.Count - 1; i > -1; --i) 
            {
                mutators[i].AddListener(this);
                registeredMutators.TryAdd(mutators[i]);
                
                if(!mutators[i].isActiveAndEnabled)
                    mutators.RemoveAt(i);
            }
        }
        
        private void Update() 
        {
            var particleCount = AttachedParticleSystem.particleCount;
            var mutatorCount = mutators.Count;

            if(particleCount > 0 && mutatorCount > 0) 
            {
                var particleChannelStep = 0;
                var particleChannelIterator = 0;

                AttachedParticleSystem.GetParticles(particleBuffer);

                if(splitParticlesPerMutator) 
                {
                    // With 3 mutators, mutator k starts at particle k and steps by 3, so particle
                    // 4 goes to mutator 1.
                    particleChannelStep = 1;
                }
                else 
                {
                    // With a channel count of 1 and every start at 0, each mutator visits all
                    // particles in turn.
                    mutatorCount = 1;
                }

                foreach(var mutator in mutators) 
                {
                    mutator.ApplyMutation(particleCount, particleBuffer, mutatorCount, particleChannelIterator);
                    particleChannelIterator += particleChannelStep;
                }
                
                // Writing back particleCount entries applies all edits, including zero lifetimes
                // that remove particles.
                AttachedParticleSystem.SetParticles(particleBuffer, particleCount);
            }

            // Once particles have appeared, the first frame with none left unsubscribes from every
            // mutator and clears both lists.
            if(stopListeningAfterParticleDeath)
            {
                if(hasEmittedSomeParticles)
                {
                    if(particleCount == 0)
                    {
                        // [NOTE]: Just airquote removing the listener since its capacity is going to be super small... O(N) removal honestly ain't bad.
                        foreach(var mutator in registeredMutators) 
                            mutator.RemoveListener(this);
                        registeredMutators.Clear();
                        mutators.Clear();

                        hasEmittedSomeParticles = false;
                    }
                }
                else
                {
                    if(particleCount > 0) 
                        hasEmittedSomeParticles = true;
                }
            }
        }
    }
}
