/*
 * Serializable modifier entry pairing a level modifier type with a free-form data string; values
 * are set only through fields or constructor.
 */
using System;
using UnityEngine;
namespace Model
{
	[Serializable]
	public sealed class LevelModifierData
	{
		[SerializeField]
		private LevelModifierType type;

		[SerializeField]
		private string data;

		public LevelModifierType Type
		{
			get
			{
				return type;
			}
		}

		public string Data
		{
			get
			{
				return data;
			}
		}

		/// <summary>
		/// Defaults to type None with null data.
		/// </summary>
		public LevelModifierData()
			: this(LevelModifierType.None, (string)null)
		{
		}

		public LevelModifierData(LevelModifierType type, string data)
		{
			this.type = type;
			this.data = data;
		}
	}
}
