/*
 * Pulls particles toward this object, can also swirl them around it, and kills any that come
 * within killDistance of the center. ParticleMutatorListener calls ApplyMutation from its Update
 * with a shared particle buffer, and this mutator edits only the particles in its channel.
 */
using System;
using UnityEngine;

namespace UnityCore.VFX
{
	public sealed class GravityWellParticleMutator : ParticleMutator 
	{    
	    [SerializeField] private float strength = 1F;
	    [SerializeField] private float rotationalStrength = 1F;
	    [SerializeField] private AnimationCurve rotationalStrengthCurve;
        [SerializeField] private float killDistance = 0.001F;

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
        
        // Cache transform for performance
	    private Transform attachedTransform;

        // Quaternion rotation helper
	    private static readonly Quaternion rotationHelper = Quaternion.Euler(0, 0, 90);
        

        // Event that dispatches when a particle has died
        public Action<Vector3> OnParticleDeath = (a) => { };

        

        private void Awake() 
		{
			attachedTransform = transform;
		}

		public override void ApplyMutation(int particleCount, ParticleSystem.Particle[] buffer, int channelCount, int targetChannel) 
		{
			// No particle falls in this channel; for example, channel 2 when there are only 2
			// particles.
			if(targetChannel >= particleCount)
				return;

			var centerPosition = attachedTransform.position;

			for(var i = targetChannel; i < particleCount; i += channelCount)
			{
				// The cast to Vector2 drops z, so distance is measured in the XY plane only.
				var sampleVector = (Vector2)(centerPosition - buffer[i].position);
				var distance = sampleVector.magnitude;

				/// [NOTE]: This is so insane we have to kill the particle manually...
				if(distance <= killDistance)
				{
					OnParticleDeath(buffer[i].position);

					// With zero remaining lifetime, the particle is removed once the listener
					// writes the buffer back.
					buffer[i].remainingLifetime = 0;
					continue;
				}

				// Runs from 1 at birth to 0 at death, and the gravity step below divides by it, so
				// the pull grows with age: at 0.25 it is four times stronger.
				var percent = buffer[i].remainingLifetime / buffer[i].startLifetime;
				sampleVector /= distance;

				// Apply rotational force
				if(!Mathf.Approximately(rotationalStrength, 0))
				{
					// Turning the outward direction 90° about z gives a tangent, so particles are
					// moved around the center, scaled by the curve at the current lifetime
					// fraction.
					buffer[i].position += rotationHelper * (Vector3)(-sampleVector) * ((rotationalStrength * rotationalStrengthCurve.Evaluate(percent)) * Time.deltaTime);
				}

				// Apply gravity force
				buffer[i].velocity += (Vector3)(sampleVector * ((Time.deltaTime * strength) / percent));
			}
		}
	}
}
