/*
 * Base class for components that edit a particle buffer and track the ParticleMutatorListener
 * components using them. Listener count changes are sent to an optional Animator integer
 * parameter. Enabling or disabling the mutator prunes destroyed listeners and notifies each
 * remaining one, so it can add or drop this mutator.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityCore.VFX
{
    public abstract class ParticleMutator : MonoBehaviour
    {
        protected const string ANIMATOR_LISTENER_COUNT = "particleListenerCount";

        [SerializeField] protected Animator animatorListener = null;

        public abstract void ApplyMutation(int particleCount, ParticleSystem.Particle[] buffer, int channelCount, int targetChannel);

        private List<ParticleMutatorListener> listeners = new List<ParticleMutatorListener>();

        public void AddListener(ParticleMutatorListener listener) 
        {
            if(listeners.TryAdd(listener)) 
                DispatchListCountChanged();
        }

        public void RemoveListener(ParticleMutatorListener listener) 
        {
            if(listeners.Remove(listener)) 
                DispatchListCountChanged();
        }

        private void OnEnable() 
        {
            DispatchOnActive();
        }

        private void OnDisable() 
        {
            DispatchOnActive();
        }

        private void DispatchListCountChanged() 
        {
            if(animatorListener != null)
                animatorListener.SetInteger(ANIMATOR_LISTENER_COUNT, listeners.Count);
        }

        private void DispatchOnActive()
        {
            var oldCount = listeners.Count;
            // Unity's overloaded == treats destroyed listeners as null, so these are dropped as
            // well.
            listeners.RemoveAll(listener => listener == null);
            if(oldCount != listeners.Count) 
                DispatchListCountChanged();

            foreach(var listener in listeners) 
            {
                listener.OnMutatorChanged(this);
            }
        }
    }
}
