/*
 * Keeps a serialized array of definitions and finds them by a key that each subclass derives from
 * a definition. Creating objects is left to the subclass. The lookup table is built from the array
 * on first use and then cached, so later changes to the array are not seen unless the table is
 * reset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Util
{
	/// <summary>
	/// A ScriptableObject that maintains a list of prefabs and provides the ability
	/// to create instances of the types that those prefabs contain.
	/// </summary>
	public abstract class DefinitionObjectBuilder<KeyType, DefinitionType, ObjectType> : ScriptableObject
	{
		[SerializeField]
		protected DefinitionType[] definitions;
		protected Dictionary<KeyType, DefinitionType> definitionLookup;

		protected Dictionary<KeyType, DefinitionType> DefinitionLookup
		{
			get
			{
		        if (definitionLookup == null)
		        {
		          definitionLookup = CreateLookupTable(definitions);
		        }
				return definitionLookup;
		    }
		}

		public virtual DefinitionType GetDefinitionByType(KeyType type) 
		{
			// Throws KeyNotFoundException for a key with no definition, so check ContainsKey first
			// when a key may be missing.
			return DefinitionLookup[type];
		}

		public bool ContainsKey(KeyType type) 
		{
			return DefinitionLookup.ContainsKey(type);
		}

		public abstract ObjectType CreateByType(KeyType type);

    	protected Dictionary<KeyType, DefinitionType> CreateLookupTable(IEnumerable<DefinitionType> items)
    	{
      		Dictionary<KeyType, DefinitionType> lookup = new Dictionary<KeyType, DefinitionType>();
      		foreach (DefinitionType item in items)
      		{
        			// Dictionary.Add throws when two definitions yield the same key.
        			lookup.Add(GetKeyForDefinition(item), item);
      		}
      		return lookup;
    	}

    	protected abstract KeyType GetKeyForDefinition(DefinitionType definition);
	}
}
