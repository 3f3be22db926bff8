/*
 * Serialized asset giving music resource names, a default music name and a loop flag, which
 * defaults to true.
 */
using UnityEngine;

namespace Sound
{
	public sealed class MusicDefinition : ScriptableObject
	{
		[SerializeField]
		private string[] resources;

		[SerializeField]
		public string defaultMusicName;

		[SerializeField]
		private bool loop = true;

		public bool Loop
		{
			get
			{
				return this.loop;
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
