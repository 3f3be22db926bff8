/*
 * Typed definition that also supplies an associated GameObject prefab.
 */
using UnityEngine;

namespace Model
{
    public interface GameObjectDefinition<DefinitionEnumType> : BaseDefinition<DefinitionEnumType>
    {
        GameObject Prefab { get; }
    }
}
