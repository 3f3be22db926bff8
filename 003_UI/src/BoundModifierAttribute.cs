/*
 * Removes modifiers of types whose BubbleModifierType member carries this attribute. The lookup
 * driving the filter is built once from the enum's own members.
 */
using Model;
using System;
using System.Collections.Generic;
using System.Linq;

public class BoundModifierAttribute : Attribute
{
	private static Dictionary<BubbleModifierType, bool> lookupTable = CreateLookup();

	public static BubbleData.ModifierData[] RemoveBoundModifiers(BubbleData.ModifierData[] modifiers)
	{
		BubbleData.ModifierData[] result = null;

		if (modifiers != null)
		{
			// Keeps a modifier only when its type has no BoundModifierAttribute. A null input
			// stays null, and each type must be a defined enum value to be found in the table.
			result = modifiers.Where(m => lookupTable[m.type]).ToArray();
		}

		return result;
	}

	private static Dictionary<BubbleModifierType, bool> CreateLookup()
	{
		Type attributeType = typeof(BoundModifierAttribute);
		Type enumType = typeof(BubbleModifierType);
		Dictionary<BubbleModifierType, bool> lookup = new Dictionary<BubbleModifierType, bool>();

		foreach (BubbleModifierType type in Enum.GetValues(typeof(BubbleModifierType)))
		{
			var member = enumType.GetMember(type.ToString())[0];
			lookup.Add(type, member.GetCustomAttributes(attributeType, false).Length == 0);
		}

		return lookup;
	}
}
