using System;
using System.Collections.Generic;
using Animation;
using Sound;
using Model;
using Model.Scan;
using UnityEngine;

namespace PowerUps
{
	/// <summary>
	/// Defines a combination of special bubbles.
	/// </summary>
	[CreateAssetMenu(fileName = "PowerUpComboDefinition", menuName = "GS/PowerUpCombo")]
	public sealed class PowerUpComboDefinition : ScriptableObject
	{
		// Get the type of the power-up.
		public PowerUpType Type
		{
			get
			{
				return type;
			}
		}

		// Get the launch sound for the power up.
		public SoundDefinition LaunchSound
		{
			get
			{
				return launchSound;
			}
		}

		// Get the shooter type for the power-up.
		public AnimationType ShooterType
		{
			get
			{
				return shooterType;
			}
		}

		// Get the death effect type for the power-up.
		public AnimationType DeathEffectType
		{
			get
			{
				return deathEffectType;
			}
		}

		// Get the explosion effect type for the power-up.
		public AnimationType ExplosionEffectType
		{
			get
			{
				return explosionEffectType;
			}
		}

		// Get the shooter definition for the power-up.
		public BubbleDefinition ShooterDefinition
		{
			get
			{
				return shooterDefinition;
			}
		}

		// Get a list of possible combinations for bubble colors.
		public IEnumerable<CombinationInfo> Combinations
		{
			// Exposed as IEnumerable, but the object returned is the serialized array itself.
			get
			{
				return combinations;
			}
		}

		// Get the number of shots this combination allows.
		public int NumShots
		{
			get
			{
				return numShots;
			}
		}

		// Get the shot angle for the power up.
		public float ShotAngle
		{
			get
			{
				return shotAngle;
			}
		}

		// Get the return item object.
		public GameObject ReturnItem
		{
			get
			{
				return returnItem;
			}
		}

		// Get the scan definition for the power up.
		public PowerUpScanDefinition PowerUpScanDefinition
		{
			get
			{
				return powerupScanDefinition;
			}
		}

		// Defines a single possible combination of powerups.
		[Serializable]
		public sealed class CombinationInfo
		{
			// Get the color that combines.
			public BubbleColor Color
			{
				get
				{
					return color;
				}
			}

			// Get the result of the combination.
			public PowerUpComboDefinition Result
			{
				get
				{
					return result;
				}
			}

			[SerializeField]
			BubbleColor color;

			/// <summary>
			/// Result is another combo definition, so combinations chain from asset to asset;
			/// nothing here stops a definition from naming itself.
			/// </summary>
			[SerializeField]
			PowerUpComboDefinition result;
		}

		[SerializeField]
		PowerUpType type;

		[SerializeField]
		SoundDefinition launchSound;

		[SerializeField]
		AnimationType shooterType;

		[SerializeField]
		AnimationType deathEffectType;

		[SerializeField]
		AnimationType explosionEffectType;

		[SerializeField]
		BubbleDefinition shooterDefinition;

		[SerializeField]
		PowerUpScanDefinition powerupScanDefinition;

		[SerializeField]
		GameObject returnItem;

		/// <summary>
		/// Unity serializes this array with the asset, so Combinations hands out the asset's own
		/// array rather than a copy.
		/// </summary>
		[SerializeField]
		CombinationInfo[] combinations;

		/// <summary>
		/// New assets start with one shot. Values already saved in an asset take precedence over
		/// this initializer.
		/// </summary>
		[SerializeField]
		int numShots = 1;

		/// <summary>
		/// Defaults to 0 until set in the inspector.
		/// </summary>
		[SerializeField]
		float shotAngle;
	}
}
