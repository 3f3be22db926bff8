/*
 * Class attribute that tags a level modifier implementation with the modifier type it handles.
 */
using Model;
using System;
namespace Modifiers
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class LevelModifierAttribute : Attribute
	{
		public LevelModifierType ModifierType
		{
			get;
			private set;
		}

		public LevelModifierAttribute(LevelModifierType type)
		{
			ModifierType = type;
		}
	}
}
