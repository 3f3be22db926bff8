/*
 * Serialized asset describing one sound: its category, repeat delay, resource names and a limit on
 * simultaneous plays. The limit is 5 unless it is changed on the asset. All values are exposed
 * read-only.
 */
using UnityEngine;

namespace Sound
{
	public sealed class SoundDefinition : ScriptableObject
	{
		[SerializeField]
		private SoundCategory category;

		[SerializeField]
		private float repeatDelay;

		[SerializeField]
		private string[] resources;

		[SerializeField]
		private int maxSimulataneous = 5;

		public SoundCategory Category
		{
			get
			{
				return this.category;
			}
		}

		public float RepeatDelay
		{
			get
			{
				return this.repeatDelay;
			}
		}

		public int MaxSimultaneous
		{
			get
			{
				return this.maxSimulataneous;
			}
		}

		public string[] Resources
		{
			get
			{
				return this.resources;
			}
		}
	}
}
