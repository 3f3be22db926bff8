using UnityEngine;

namespace Sequence
{
	/// <summary>
	/// Allows a particle system object to be played multiple times
	/// The base class is very difficult to extend and is not neat to edit
	/// </summary>
	public class ParticleReplayer : ParticlesCompleteDispatcher
	{
		/// <summary>
		/// A required sprite renderer that is disabled when the effect plays
		/// </summary>
		[SerializeField]
		private SpriteRenderer spriteRenderer;

		/// <summary>
		/// Required object to turn on and off to play the effect
		/// </summary>
		[SerializeField]
		private GameObject particleObject;

		public override void OnEnable()
		{
			// The list is rebuilt on every enable from particleObject's children, so
			// particleObject must be assigned before enabling.
			particleSystems = GetParticleSystems();
		}

		/// <summary> 
		/// Allows our system to play again if it was already played
		/// </summary>
		public void Reset()
		{
			if (spriteRenderer != null)
			{
				spriteRenderer.enabled = true;
			}
			// Reset and OnAllSystemsComplete both leave particleObject inactive. Only Play turns
			// it on.
			particleObject.SetActive(false);
		}

		/// <summary>
		/// Sets everything up to play
		/// </summary>
		public void Play()
		{
			particleObject.SetActive(true);
			if (spriteRenderer != null)
			{
				spriteRenderer.enabled = false;
			}
			// Completion only deactivates particleObject. The sprite stays hidden until Reset.
			StartCompleteCheck();
		}

		/// <summary>
		/// The code that is executed when all particles have completed their life
		/// </summary>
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
