/*
 * Attribute holding the modifier types passed to its constructor, readable from outside through
 * Modifiers.
 */
using Model;
using System;

namespace LevelEditor
{
	public sealed class DefaultModifiersAttribute : Attribute
	{
		public DefaultModifiersAttribute(params BubbleModifierType[] modifiers)
		{
			this.Modifiers = modifiers;
		}

		public BubbleModifierType[] Modifiers
		{
			get; private set;
		}
	}
}
