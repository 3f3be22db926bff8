/*
 * Builds GameObjects from definitions keyed by their Type: the definition for a key is looked up
 * and a new copy of its Prefab is instantiated.
 */
using Model;
using UnityEngine;

namespace Util
{
    public abstract class ScriptableFactory<BaseType, DefinitionType> : 
        DefinitionObjectBuilder<BaseType, DefinitionType, GameObject>
        where DefinitionType : GameObjectDefinition<BaseType>
    {
        public override GameObject CreateByType(BaseType type)
        {
            return UnityEngine.Object.Instantiate( GetDefinitionByType(type).Prefab );
        }

        protected override BaseType GetKeyForDefinition(DefinitionType definition)
        {
            return definition.Type;
        }
    }
}
