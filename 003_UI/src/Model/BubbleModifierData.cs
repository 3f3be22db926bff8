/*
 * Plain mutable holder for a bubble modifier's type, data string and sprite.
 */
using UnityEngine;
namespace Model
{
	public sealed class BubbleModifierData : BubbleModifierInfo
	{
		public BubbleModifierType Type
		{
			get;
			set;
		}

		public string Data
		{
			get;
			set;
		}

		public Sprite Sprite
		{
			get;
			set;
		}
	}
}
